/*
 * Times each set of a match: a break, then a countdown with a random taunt for each player, then
 * an on-screen timer that raises SetEnd when time runs out. BreakTime waits, resets the set
 * through GameManager and starts CountDown. A normal countdown ends by recording the start time,
 * clearing isCountDown and calling StartGame, which lets Update run the timer. A countdown after a
 * pause skips the phrases, waits in real time and leaves the set clock alone.
 */
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
///     Script used to manage the set time and the ending of the game.
/// </summary>
public class TimeManager : MonoBehaviour
{
    private const int countdown = 3;
    private const int breakDuration = 3;

    private readonly string[] phrases = new[]
    {
        "The power of the elements shall be mine!", "Don't worry, I will take pity on you",
        "You wouldn't recognize an eagle from a bear", "Nice to meet, I' m the future shaman, how about you?",
        "Sorry to give you a bad memory of such a beautiful day...", "My spirit is invincible",
        "It's boring to know that I've already won", "Don't be upset when nature will follow its path"
    };

    /// <summary>
    ///     Number of seconds of the timer for a single set
    /// </summary>
    [Tooltip("Number of seconds of the timer for a single set")] [SerializeField]
    private int timerSet = 60;


    private bool isCountDown = true;
    public bool SetEnd { get; private set; }

    [SerializeField] private TextMeshProUGUI timerText;
    [SerializeField] private TextMeshProUGUI timerCountDownText;

    [SerializeField] private UIPhrasePad startPhraseP1;
    [SerializeField] private UIPhrasePad startPhraseP2;

    [SerializeField] private Color flashingColor;

    private GameManager gm;
    private float startTime;

    public bool IsCountDown => isCountDown;

    public TextMeshProUGUI TimerText => timerText;

    private void Awake()
    {
        // references the GameManager 
        gm = gameObject.GetComponent<GameManager>();
    }


    private void ShowStartingPhrases()
    {
        startPhraseP1.gameObject.SetActive(true);
        startPhraseP2.gameObject.SetActive(true);

        //extract two different phrases
        var rand1 = Random.Range(0, phrases.Length);
        var rand2 = Random.Range(0, phrases.Length);

        // Redraws until the two indices differ, so the players never get the same line; this needs
        // at least two phrases.
        while (rand1 == rand2)
        {
            rand2 = Random.Range(0, phrases.Length);
        }

        startPhraseP1.SayPhrase(phrases[rand1]);
        startPhraseP2.SayPhrase(phrases[rand2]);
    }

    private void FlashingText()
    {
        var tmp = flashingColor;

        // Alpha runs from 0.1 up to 1.0 and back; PingPong over 0.9 with time scaled by 1.5 means
        // each fade takes 0.6 seconds.
        tmp.a = 0.1f + Mathf.PingPong(Time.time * 1.5f, 0.9f);

        TimerText.color = tmp;
    }

    //per richiamare semplicemente basta timeManager.BreakTime, non serve nemmeno IEnum
    public void BreakTime(int secondtowait = breakDuration)
    {
        StartCoroutine(Break(secondtowait));
    }

    private IEnumerator Break(float duration)
    {
        yield return new WaitForSeconds(duration);
        EndBreakStartCountDown();
    }

    private void EndBreakStartCountDown()
    {
        SetEnd = false;
        timerCountDownText.gameObject.SetActive(true);
        gm.ResetSet();

        isCountDown = true;

        StartCoroutine(CountDown());
    }

    public IEnumerator CountDown(bool fromPause = false)
    {
        if (!fromPause)
        {
            ShowStartingPhrases();
        }

        timerCountDownText.gameObject.SetActive(true);


        // Shows 3, 2 and 1 for one second each, then GO for a tenth of a second; after a pause it
        // waits in real time, so it still advances when the time scale is zero.
        for (var i = countdown; i >= 0; i--)
        {
            if (i != 0)
            {
                timerCountDownText.text = i.ToString();

                if (fromPause)
                {
                    yield return new WaitForSecondsRealtime(1f);
                }
                else
                {
                    yield return new WaitForSeconds(1f);
                }
            }
            else
            {
                timerCountDownText.text = "GO";

                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        timerCountDownText.gameObject.SetActive(false);

        if (!fromPause)
        {
            startPhraseP1.gameObject.SetActive(false);
            startPhraseP2.gameObject.SetActive(false);

            // Only a fresh start resets the clock, so resuming after a pause keeps the remaining
            // set time.
            startTime = Time.time;
            isCountDown = false;
            gm.StartGame();
        }
    }

    public void CountDownAfterPause()
    {
        StartCoroutine(CountDown(true));
    }

    public void TimerDisable()
    {
        SetEnd = true;
        TimerText.gameObject.SetActive(false);
    }

    private void Update()
    {
        //show the timer for each set
        if (isCountDown == false && SetEnd == false)
        {
            // Both times are truncated before subtracting: with startTime 12.7, timerSet 60 and
            // Time.time 30.2, this gives 12 + 60 − 30 = 42.
            var time = (int) startTime + timerSet - (int) Time.time;
            TimerText.text = time.ToString();

            if (time <= 10)
            {
                FlashingText();
            }
            else
            {
                TimerText.color = Color.white;
            }


            //end of the set
            if (Time.time > startTime + timerSet)
            {
                // The untruncated check can trail the display: at 72.5 the text already shows 0,
                // but the set ends only after 72.7.
                SetEnd = true;
            }
        }
    }
}
