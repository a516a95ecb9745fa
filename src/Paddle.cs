/*
 * Moves one player's paddle vertically from that player's own keys and applies the visual and
 * physical effects of power-ups. Other components set the exposed multipliers, flags and size,
 * bound and shift methods. Each frame, Update reads those values, sets the colour, applies the
 * drift and input movement, clamps the height, and slides the paddle forward or back. It also ends
 * the gatling effect once its duration has passed. The paddle's starting scale and position are
 * recorded in Awake, and the reset methods return to them.
 */
using UnityEngine;
using TMPro;

public class Paddle : MonoBehaviour
{
    public TextMeshProUGUI textpowerup;

    //paddle's colors
    [SerializeField]
    Color wolfColor = Color.white;
    [SerializeField]
    Color shrimpColor = Color.white;
    [SerializeField]
    Color whaleColor = Color.white;
    [SerializeField]
    Color octopusColor = Color.white;
    [SerializeField]
    Color deerColor = Color.white;
    [SerializeField]
    Color cheetahColor = Color.white;
    [SerializeField]
    Color frogColor = Color.white;

    /// <summary>
    /// Holds the gatling projectiles. The paddle positions it, activates it and deactivates it.
    /// </summary>
    [SerializeField]
    GameObject gatlingObj;

    // vars for powerup consistency
    [SerializeField]
    float speed = 12f;
    /// <summary>
    /// These Y limits are the paddle's own centre limits and shrink or grow with its size.
    /// ResetSize restores the same starting values.
    /// </summary>
    float maxYpaddle = 4.1f;
    float minYpaddle = -2.1f;
    float effectDurationLama = 7.0f;

    float iceMultiplier = 1.0f;
    float cheetahAdder = 1.0f;
    /// <summary>
    /// Either 1 or -1, and it multiplies movement so that the keys are reversed while the shrimp
    /// effect is active.
    /// </summary>
    int invertCommand = 1;

    //Paddle
    MeshRenderer mesh;
    Renderer myRenderer;
    bool inputEnable;
    bool playerLeft;
    Vector3 originalSize;
    Vector3 originalPosition;

    //used for power UP effect
    float startTimeLama;
    bool lama;
    bool whale;
    bool deer;
    bool frog;
    bool shrimp;

    float octopusAdder = 0.0f;
    float frog_shift;
    bool disappear;
    bool activePowerUp;


    public float MaxYpaddle { get { return maxYpaddle; } }
    public float MinYpaddle { get { return minYpaddle; } }
    public float IceMultiplier { get { return iceMultiplier; } set { iceMultiplier = value; } }
    public float OctopusAdder { get { return octopusAdder; } set { octopusAdder = value; } }
    public float CheetahAdder { get { return cheetahAdder; } set { cheetahAdder = value; } }
    public bool Disappear { get { return disappear; } set { disappear = value; } }
    public bool ActivePowerUp { get { return activePowerUp; } set { activePowerUp = value; } }
    public bool InputEnable { get { return inputEnable; } set { inputEnable = value; } }
    public bool PlayerLeft { get { return playerLeft; } }

    public GameObject GatlingObj
    {
        get { return gatlingObj; }
    }


    private void Awake()
    {
        mesh = GetComponent<MeshRenderer>();
        myRenderer = GetComponent<Renderer>();
        originalSize = transform.localScale;
        originalPosition = transform.position;
        // The Player1 tag marks the left paddle, which uses W and S. Any other tag gets the arrow
        // keys and mirrored offsets.
        if (gameObject.CompareTag("Player1")) { playerLeft = true; }
        else playerLeft = false;
    }

    public void IncreseSize(float val)
    {
        // Growing by val narrows the centre limits by val/2 on each side, so the paddle's ends
        // keep to the same band. With val 2, the limits become 3.1 and -1.1.
        transform.localScale = originalSize + Vector3.up * val;
        maxYpaddle -= val / 2;
        minYpaddle += val / 2;
        whale = true;
    }

    public void DecreseSize(float val)
    {
        // Shrinking by val widens the centre limits by val/2 on each side, so a smaller paddle can
        // reach further.
        transform.localScale = originalSize - Vector3.up * val;
        maxYpaddle += val / 2;
        minYpaddle -= val / 2;
        deer = true;
    }

    public void ResetSize()
    {
        maxYpaddle = 4.1f;
        minYpaddle = -2.1f;
        transform.localScale = originalSize;
        whale = false;
        deer = false;
    }

    public void MoveForward(float val)
    {
        // Stores the forward offset. Update then slides the paddle toward it at 4 units per
        // second.
        frog_shift = val;
        frog = true;
    }

    public void ResetForwardPostion()
    {
        frog = false;
    }

    public void ResetPostion()
    {
        transform.position = originalPosition;
    }

    public void InvertCommand(bool cond)
    {
        if (cond)
        {
            invertCommand = -1;
            shrimp = true;
        }
        else
        {
            invertCommand = 1;
            shrimp = false;
        }
    }

    public void ResetPowerUps()
    {
        ResetSize();
        ResetForwardPostion();
        // With the start time at -10, the 7 second check in Update is already past, so an active
        // gatling effect ends on the next frame.
        startTimeLama = -10f;
        disappear = false;
        iceMultiplier = 1f;
        octopusAdder = 0f;
        cheetahAdder = 1f;
        InvertCommand(false);
        activePowerUp = false;
    }

    public void Gatling()
    {
        if (PlayerLeft)
        {
            // The offset points toward the middle of the field, to the right for the left paddle
            // and to the left for the right paddle.
            gatlingObj.transform.position = transform.position + Vector3.right * 0.5f; //0.5 ok beacuse only the lateral spawnbox have reduced space
        } else
        {
            gatlingObj.transform.position = transform.position - Vector3.right * 0.5f;
        }
        gatlingObj.SetActive(true);
        foreach (ProjectileLama t in gatlingObj.GetComponentsInChildren<ProjectileLama>())
            t.Fire();
        // The start time recorded here is compared with effectDurationLama in Update to end the
        // effect.
        lama = true;
        startTimeLama = Time.time;
    }

    private void Update()
    {
        
        //set the color close to the powerup active
        if (iceMultiplier != 1f)
            myRenderer.material.color = wolfColor;

        else if (octopusAdder != 0f)
            myRenderer.material.color = octopusColor;

        else if (cheetahAdder != 1f)
            myRenderer.material.color = cheetahColor;

        else if (whale)
            myRenderer.material.color = whaleColor;

        else if (deer)
            myRenderer.material.color = deerColor;

        else if (frog)
            myRenderer.material.color = frogColor;

        else if (shrimp)
            myRenderer.material.color = shrimpColor;

        else
            //reset
            myRenderer.material.color = Color.white;

        // The octopus drift is applied every frame even while input is disabled. The clamp further
        // down keeps it within the limits.
        transform.position += OctopusAdder * Time.deltaTime * Vector3.up;

        //movement in y axes
        if (inputEnable)
        {
            if (PlayerLeft)
            {
                if (Input.GetKey(KeyCode.W))
                {
                    // At the default speed of 12 with all multipliers at 1, a held key moves the
                    // paddle 12 units per second. With invertCommand at -1, W moves it down
                    // instead.
                    transform.position += Vector3.up * speed * IceMultiplier * CheetahAdder * invertCommand * Time.deltaTime;
                }
                else if (Input.GetKey(KeyCode.S))
                {
                    transform.position += Vector3.down * speed * IceMultiplier * CheetahAdder * invertCommand * Time.deltaTime;
                }
            }
            else
            {
                if (Input.GetKey(KeyCode.UpArrow))
                {
                    transform.position += Vector3.up * speed * iceMultiplier * cheetahAdder * invertCommand * Time.deltaTime;
                }
                else if (Input.GetKey(KeyCode.DownArrow))
                {
                    transform.position += Vector3.down * speed * iceMultiplier * cheetahAdder * invertCommand * Time.deltaTime;
                }
            }
        }
        
        //y axes limit boundaries of the match space, clamp more efficient then Mathf.Min and Max
        float yPos = Mathf.Clamp(transform.position.y, MinYpaddle, MaxYpaddle);
        transform.position = new Vector3(transform.position.x, yPos, 0);

        
        //disappearing effect
        if (disappear)
            mesh.enabled = false;
        else mesh.enabled = true;
        

        //frog moving forward effect
        if ((PlayerLeft && frog && transform.position.x <= originalPosition.x + frog_shift))
        {
            transform.Translate(Time.deltaTime * 4f * Vector3.right);
        }
        else if ((PlayerLeft && !frog && transform.position.x >= originalPosition.x))
        {
            transform.Translate(Time.deltaTime * 4f * Vector3.left);
        }
        else if ((!PlayerLeft && frog && transform.position.x >= originalPosition.x - frog_shift))
        {
            transform.Translate(Time.deltaTime * 4f * Vector3.left);
        }
        else if ((!PlayerLeft && !frog && transform.position.x <= originalPosition.x))
        {
            transform.Translate(Time.deltaTime * 4f * Vector3.right);
        }

        //lama gatling effect end
        if (lama && Time.time > startTimeLama + effectDurationLama)
        {
            gatlingObj.SetActive(false);
            lama = false;
            activePowerUp = false;
        }
    }
}
