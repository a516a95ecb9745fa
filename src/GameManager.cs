/*
 * Runs a two-player match of up to three sets and drives the ball, paddles, projectiles, power-ups
 * and UI from one per-frame loop. Sets one and two are timed by TimeManager, and set three is a
 * tiebreak that ends on the first point that leaves the scores unequal. Update watches the running
 * set, raises the endSet1_2 or endSet3 flag, and resolves that flag on a later frame through
 * EndSet. EndSet credits set wins and either finishes the game or hands control back to
 * TimeManager. TimeManager later calls StartGame to begin the next set. The currentSet, timer and
 * gameRunning fields are shared by all these steps and decide which branch each one takes.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class GameManager : MonoBehaviour
{

    //form of end of a set
    enum CaseEnd
    {
        /// <summary>
        /// A tie credits one set win to each player, so two tied sets leave the count at 2 to 2 and
        /// force the third set.
        /// </summary>
        tie, player1win, player2win
    }
    //UI references
    [SerializeField]
    private TextMeshProUGUI scoreUIPlayer1;
    [SerializeField]
    private TextMeshProUGUI scoreUIPlayer2;
    [SerializeField]
    private TextMeshProUGUI numProjPlayer1;
    [SerializeField]
    private TextMeshProUGUI numProjPlayer2;
    [SerializeField]
    private TextMeshProUGUI timerText;
    [SerializeField]
    private TextMeshProUGUI timeEndText;
    [SerializeField]
    private TextMeshProUGUI winnerText;
    [SerializeField]
    private TextMeshProUGUI setText;
    [SerializeField]
    private TextMeshProUGUI currentSetText;
    [SerializeField]
    private TextMeshProUGUI tiebreakText;
    [SerializeField]
    private TextMeshProUGUI winnerGameText;

    //references
    [SerializeField]
    private Ball ball;
    [SerializeField]
    private Paddle paddle1;
    [SerializeField]
    private Paddle paddle2;
    [SerializeField]
    private PowerUpManager powerUpManager;
    [SerializeField]
    private SpawnManager spawnManager;
    [SerializeField]
    private GameObject totemWall;
    [SerializeField]
    private GameObject pauseMenuUI;
    [SerializeField]
    private GameObject endingMenuUI;
    [SerializeField]
    private Projectile projPlayer1;
    [SerializeField]
    private Projectile projPlayer2;
    /// <summary>
    /// Taken from the same GameObject in Awake, so a TimeManager component must sit beside this
    /// one.
    /// </summary>
    private TimeManager timeManager;

    //scores
    private int scorePlayer1;
    private int scorePlayer2;

    //sets
    private int currentSet = 1;
    private int winSetPlayer1;
    private int winSetPlayer2;

    //boolean values to check the status of the game
    private bool setRunning;
    /// <summary>
    /// Raised by Update when a timed set's clock ends, and resolved on a later frame, once
    /// setRunning is false, by calling EndSet.
    /// </summary>
    private bool endSet1_2;
    private bool endSet3;
    /// <summary>
    /// True in sets one and two and false in the tiebreak. PrepareSet sets it, and it selects how
    /// Update detects the end of a set.
    /// </summary>
    private bool timer = true;
    /// <summary>
    /// False while paused, before the first countdown and after the game ends. Update skips all set
    /// logic while it is false.
    /// </summary>
    private bool gameRunning;

    private void Awake()
    {
        timeManager = GetComponent<TimeManager>();
        // Seeded from the clock, so each start draws another random sequence.
        Random.InitState((int)System.DateTime.Now.Ticks);
    }

    private void StartRound()
    {
        ball.ResetValues();
        ball.StartMovement();
    }

    private void EndSet(CaseEnd end)
    {
        //deactivation
        ball.gameObject.SetActive(false);
        ResetPlayers(true);
        totemWall.SetActive(false);

        //ending message
        winnerText.gameObject.SetActive(true);
        powerUpManager.gameObject.SetActive(false);
        // The time-up label appears only in timed sets whose clock actually ran out.
        if (timer)
            if (timeManager.SetEnd)
                timeEndText.gameObject.SetActive(true);
        switch (end)
        {
            case CaseEnd.tie:
                winnerText.text = "Tie!";
                winSetPlayer1++;
                winSetPlayer2++;
                break;
            case CaseEnd.player1win:
                winnerText.text = "Player 1 wins the Set!";
                winSetPlayer1++;
                break;
            case CaseEnd.player2win:
                winnerText.text = "Player 2 wins the Set!";
                winSetPlayer2++;
                break;
        }

        //audio end
        AudioManager.Play("PlayerWins");
        timeManager.TimerDisable();

        //check if a player won the game and start next set
        if (WinCheck())
        {
            if ((winSetPlayer1 == 2 && winSetPlayer2 <= 1) || (winSetPlayer1 == 3))
            {
                EndGame(true);
            }
            else if ((winSetPlayer2 == 2 && winSetPlayer1 <= 1) || (winSetPlayer2 == 3))
            {
                EndGame(false);
            }
        }
        else
        {
            // Moving from set 2 to set 3 swaps the set number label for the tiebreak label.
            currentSet++;
            if (currentSet != 3)
                currentSetText.text = currentSet.ToString();
            else
            {
                currentSetText.gameObject.SetActive(false);
                setText.gameObject.SetActive(false);
                tiebreakText.gameObject.SetActive(true);
            }

            //start new set logic
            timeManager.BreakTime();
        }
    }

    private bool WinCheck()
    {
        //checks in the tournament a player won two set
        return (winSetPlayer1 == 3 || winSetPlayer2 == 3 || (winSetPlayer1 == 2 && !(winSetPlayer2 > 1)) || (winSetPlayer2 == 2 && !(winSetPlayer1 > 1)));

    }

    /// <summary>
    /// Stops both background tracks and sets gameRunning to false, so Update does nothing more
    /// until a restart.
    /// </summary>
    private void EndGame(bool player1WINS)
    {
        winnerText.gameObject.SetActive(false);
        endingMenuUI.SetActive(true);
        AudioManager.Stop("BkgSets"); //cleaning audio
        AudioManager.Stop("BkgTiebreak");
        AudioManager.Play("PlayerWins");
        AudioManager.Play("StartEndMenu");
        gameRunning = false;
        if (player1WINS)
        {
            winnerGameText.text = "PLAYER 1 WINS!";
        }
        else
        {
            winnerGameText.text = "PLAYER 2 WINS!";
        }
    }

    private void EnablingInputPaddle(bool option)
    {
        paddle1.InputEnable = option;
        paddle2.InputEnable = option;
    }

    private void EnablingInputProj(bool option)
    {
        projPlayer1.InputEnable = option;
        projPlayer2.InputEnable = option;

    }

    private void PauseGame()
    {
        AudioManager.Play("PauseMenu");
        pauseMenuUI.SetActive(true);
        // Freezes scaled time, so physics and time-based movement stop while input is also
        // disabled.
        Time.timeScale = 0f;
        EnablingInputPaddle(false);
        EnablingInputProj(false);
        AudioManager.Stop("BkgSets"); //audio
        AudioManager.Stop("BkgTiebreak");
        gameRunning = false;
    }
    IEnumerator ResumeOnNextFrame(bool countDown)
    {
        //order informed by this tuto https://forum.unity.com/threads/how-to-start-coroutine-from-another-class.276323/
        pauseMenuUI.SetActive(false);
        if (!countDown)
            yield return new WaitForSecondsRealtime(3.1f); //avoid timing bugs when counter starts at zero and the came resume immediately (in practice never used)
        else
            yield return null;
        EnablingInputPaddle(true);
        // In the tiebreak only paddle input returns, and projectiles stay disabled, as PrepareSet
        // arranged.
        if (currentSet == 3)
        {
            AudioManager.Play("BkgTiebreak");
        }
        else
        {
            EnablingInputProj(true);
            AudioManager.Play("BkgSets");
        }
        Time.timeScale = 1f;
        gameRunning = true;
    }

    IEnumerator DisableOnNextFrame()
    {
        //to avoid bugs on the UI, disable on the next frame
        yield return null;
        // Deferred by one frame so the power-up manager's objects are still active while its
        // effects are cleared.
        powerUpManager.gameObject.SetActive(false);
    }


    private void ResetPlayers(bool advanced)
    {
        paddle1.ActivePowerUp = false;
        paddle2.ActivePowerUp = false;

        paddle1.ResetPostion();
        paddle2.ResetPostion();

        projPlayer1.ResetShoots();
        projPlayer2.ResetShoots();

        scoreUIPlayer1.gameObject.SetActive(false);
        scoreUIPlayer2.gameObject.SetActive(false);
        // True clears projectile input and reloading. ResetSet passes false, which keeps the
        // projectile state chosen by PrepareSet.
        if (advanced)
        {
            EnablingInputProj(false);
            projPlayer1.Reloading(false);
            projPlayer2.Reloading(false);
        }
    }

    private void ResetWinnerUI()
    {
        winnerText.gameObject.SetActive(false);
        timeEndText.gameObject.SetActive(false);
    }

    private void PrepareSet(bool third)
    {
        ball.ThirdSet(third);
        // Each set-related switch is the opposite of third. The tiebreak turns off the timer,
        // power-ups, projectiles and score labels, and plays the tiebreak track.
        timer = !third;
        timerText.gameObject.SetActive(!third);
        powerUpManager.gameObject.SetActive(!third);
        if (third)
            AudioManager.Play("BkgTiebreak");
        else
            AudioManager.Play("BkgSets");
        EnablingInputProj(!third);
        projPlayer1.Reloading(!third);
        projPlayer2.Reloading(!third);
        scoreUIPlayer1.gameObject.SetActive(!third);
        scoreUIPlayer2.gameObject.SetActive(!third);
    }

    private void RestoreStartingGameVariables(bool pause)
    {
        setRunning = false;
        ball.gameObject.SetActive(false);
        ResetPlayers(true);
        // Totems and power-up effects are cleared only when a timed set was interrupted from the
        // pause menu. In the tiebreak they are already inactive.
        if (timer && pause) //se non era nel set 3 o c'è stato rimando da countdown
        {
            spawnManager.DeactivateAllTotems();
            powerUpManager.DisableAllEffects();
        }
        totemWall.SetActive(false);
        timeManager.TimerDisable();
        // The flag reset below runs before the deferred disable, so timer is true again before the
        // next set starts.
        StartCoroutine(DisableOnNextFrame());

        currentSet = 1;
        tiebreakText.gameObject.SetActive(false);
        setText.gameObject.SetActive(true);
        currentSetText.text = currentSet.ToString();
        currentSetText.gameObject.SetActive(true);
        winSetPlayer1 = 0;
        winSetPlayer2 = 0;
        timer = true;
    }

    private void UpdateNumPorjectiles()
    {
        // A count is hidden when it is zero, in the tiebreak, or during a countdown.
        if (projPlayer1.NumShoot == 0 || currentSet == 3 || timeManager.IsCountDown)
            numProjPlayer1.gameObject.SetActive(false);
        else
        {
            numProjPlayer1.gameObject.SetActive(true);
            numProjPlayer1.text = projPlayer1.NumShoot.ToString();
        }
        if (projPlayer2.NumShoot == 0 || currentSet == 3 || timeManager.IsCountDown)
            numProjPlayer2.gameObject.SetActive(false);
        else
        {
            numProjPlayer2.gameObject.SetActive(true);
            numProjPlayer2.text = projPlayer2.NumShoot.ToString();
        }
    }

    private void UpdateScores()
    {
        scoreUIPlayer1.text = scorePlayer1.ToString();
        scoreUIPlayer2.text = scorePlayer2.ToString();
    }

    void Update()
    {
        UpdateScores();

        // Escape and P both toggle the pause. Resuming needs the pause menu to be open, so these
        // keys do nothing on the ending menu.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P))
        {
            if (gameRunning)
                PauseGame();
            else if (pauseMenuUI.activeSelf)
                ResumeGame(); //needed case P keyboard
        }
        if (gameRunning)
        {
            UpdateNumPorjectiles();

            if (setRunning)
            {
                if (timer)
                {
                    // When a timed set runs out, totems and effects are cleared at once. The
                    // winner is decided on a following frame.
                    if (timeManager.SetEnd)
                    {
                        spawnManager.DeactivateAllTotems();
                        powerUpManager.DisableAllEffects();
                        setRunning = false;
                        endSet1_2 = true;
                    }
                }
                else
                {
                    // The tiebreak ends on the first frame where the scores differ, so it can
                    // never end in a tie.
                    if (scorePlayer1 != scorePlayer2)
                    {
                        setRunning = false;
                        endSet3 = true;
                    }
                }
            }
            else
            {
                // This runs only on frames after setRunning was cleared, which separates detecting
                // the end from resolving it.
                if (endSet1_2)
                {
                    if (scorePlayer1 > scorePlayer2)
                        EndSet(CaseEnd.player1win);
                    else if (scorePlayer2 > scorePlayer1)
                        EndSet(CaseEnd.player2win);
                    else
                        EndSet(CaseEnd.tie);
                    endSet1_2 = false;
                }
                else
                {
                    if (endSet3)
                    {
                        // No tie case is needed here because endSet3 is raised only when the
                        // scores differ.
                        if (scorePlayer1 > scorePlayer2)
                            EndSet(CaseEnd.player1win);
                        else if (scorePlayer2 > scorePlayer1)
                            EndSet(CaseEnd.player2win);

                        endSet3 = false;
                    }
                }
            }
        }

    }

    //is called by TextReader when the first countdown is elapsed
    public void StartCountDown()
    {
        // Restores normal time and marks the game as running. BreakTime(0) then starts the pre-set
        // countdown.
        Time.timeScale = 1f;
        gameRunning = true;
        timeManager.BreakTime(0);
    }

    public void StartGame() //called by TimeManager
    {
        // In the tiebreak the set timer stays off. In timed sets the timer text and totem wall are
        // shown first.
        if (currentSet == 3)
        {
            timeManager.TimerDisable();
            PrepareSet(true);
        }
        else
        {
            timeManager.TimerText.gameObject.SetActive(true);
            totemWall.SetActive(true);
            PrepareSet(false);
        }
        ball.gameObject.SetActive(true);
        paddle1.gameObject.SetActive(true);
        paddle2.gameObject.SetActive(true);
        numProjPlayer1.gameObject.SetActive(true);
        numProjPlayer2.gameObject.SetActive(true);
        EnablingInputPaddle(true);

        // The set must be marked as running before the ball starts, or Update would not watch for
        // its end.
        setRunning = true;
        StartRound();
    }

    //hard reset
    public void ResetSet() //called by TimerManager or push button
    {
        //restore values to start of a match
        scorePlayer1 = 0;
        scorePlayer2 = 0;

        ResetPlayers(false);
        ResetWinnerUI();
        spawnManager.RiactivateAllTotems();
        spawnManager.ResetSpawn();
    }

    public void ResetGame()
    {
        ResetWinnerUI();
        RestoreStartingGameVariables(true);
    }

    public void RestartGame(bool pauseMenuClick)
    {
        // Resets to set 1 and restarts the countdown. The flag only decides whether totems and
        // effects are cleared.
        RestoreStartingGameVariables(pauseMenuClick);
        gameRunning = true;
        Time.timeScale = 1f;
        timeManager.BreakTime(0);
    }

    //called by paused menu 
    public void ResumeGame()
    {
        // If no countdown is running, one is started after the pause. The coroutine then waits one
        // frame, because IsCountDown is normally true by then.
        if (!timeManager.IsCountDown)
            timeManager.CountDownAfterPause();
        StartCoroutine(ResumeOnNextFrame(timeManager.IsCountDown));
    }

    public void Player1Score()
    {
        scorePlayer1++;
        // Each point relaunches the ball from its reset state.
        StartRound();
    }

    public void Player2Score()
    {
        scorePlayer2++;
        StartRound();
    }

    //in questo intendiamo la prima modalità dove player1 è il giocatore buono
    //poichè su 10 punti, colì si intende il player alla sinistra, la barra grigia in master, totem wall attivato sul suo lato
    public void DamagePlayer1()
    {
        // The score never drops below zero.
        if (scorePlayer1 > 0)
            scorePlayer1--;
    }

    //viceversa
    public void DamagePlayer2()
    {
        if (scorePlayer2 > 0)
            scorePlayer2--;
    }

    //while pause
    public void Quit()
    {
        Application.Quit();
    }

}
