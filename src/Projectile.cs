using UnityEngine;
using UnityEngine.Events;

//projectile of the darts
public class Projectile : MonoBehaviour
{
    /// <summary>
    /// Dart fired by its player's key. It flies horizontally toward the opponent and returns to its
    /// paddle on any contact.
    /// </summary>
    [SerializeField]
    private float speed = 12f;

    [SerializeField]
    private UnityEvent hit;

    [SerializeField]
    [Tooltip("Max projectiles available")]
    private int maxShoot = 3;

    [SerializeField]
    [Tooltip("Numbers of seconds between the reloading the projectiles")]
    private int reloadTime = 3;

    //variable that control the number of shoots available
    private int numShoot = 3;
    public int NumShoot
    {
        get { return numShoot; }
    }

    //variable that controls the reloading
    private bool startReload = false;

    private float startTime;

    private bool inputEnable = false;

    public bool InputEnable
    {
        set { inputEnable = value; }
        get { return inputEnable; }
    }

    private int verse;

    //components of the scene
    private Rigidbody body;
    private BoxCollider pcollider;
    private MeshRenderer mesh;

    //paddle that the dart is linked
    private Paddle paddleBody;

    //reset the shoots
    public void ResetShoots()
    {
        numShoot = maxShoot;
    }

    public void Reloading(bool start)
    {
        startReload = start;

        if(start)
        {
            // Restarting the timer means the first refill comes a full reloadTime after reloading
            // is switched on.
            startTime = Time.time;
        }
    }

    //function to awake the variables
    private void Awake()
    {
        body = GetComponent<Rigidbody>();
        pcollider = GetComponent<BoxCollider>();
        mesh = GetComponent<MeshRenderer>();
        paddleBody = GetComponentInParent<Paddle>();
        startTime = Time.time;

        // +1 for a Player1-tagged dart, which flies right; -1 for any other tag, which flies left.
        if(this.gameObject.CompareTag("Player1"))
        {
            verse = 1;
        }
        else
        {
            verse = -1;
        }
    }

    //function that fire the projectile
    private void Fire()
    {
        AudioManager.Play("DartShoot");
        // Input stays off until ResetProjectile, so only one dart per object is in flight.
        inputEnable = false;
        // Detached so the dart no longer follows the paddle while flying.
        this.transform.SetParent(null);
        this.transform.position = new Vector3(transform.position.x + 1.1f * verse, transform.position.y, transform.position.z);
        body.velocity = Vector3.right * verse * speed;
        this.transform.localScale = new Vector3(0.4f, 0.18f, 1);
        pcollider.enabled = true;
        mesh.enabled = true;

        if(NumShoot > 0)
        {
            numShoot--;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //if the player press the button, it will fire
        if (inputEnable)
        {
            if ((this.gameObject.CompareTag("Player1") && Input.GetKeyDown(KeyCode.LeftControl)) || (this.gameObject.CompareTag("Player2") && Input.GetKeyDown(KeyCode.RightControl)))
            {

                if (NumShoot > 0)
                {
                    Fire();
                }
            }
        }

        //create a delay between the numbers of shoots
        if (startReload && Time.time > startTime + reloadTime)
        {
           
            // Adds one shot every reloadTime seconds, capped at maxShoot. With reloadTime 3, going
            // from 0 to 3 shots takes about 9 seconds. The timer restarts even when full.
            if (NumShoot + 1 <= maxShoot)
            {
                numShoot++;                
            }

            startTime = Time.time;

        }
    }

    //reset the position and parent of the projectile
    private void ResetProjectile()
    {        
        mesh.enabled = false;
        pcollider.enabled = false;
        body.velocity = Vector3.zero;
        // Placed on the opponent-facing side: the paddle's x scale plus 0.1, times verse.
        this.transform.position = paddleBody.transform.position + new Vector3(paddleBody.transform.localScale.x + 0.1f, 0, 0) * verse;
        this.transform.SetParent(paddleBody.transform);
        inputEnable = true;
    }

    //is the landing of the projectile
    private void OnCollisionEnter(Collision collision)
    {
        //if it hit the enemy
        if ((this.gameObject.CompareTag("Player1") && collision.gameObject.CompareTag("Player2")) || (this.gameObject.CompareTag("Player2") && collision.gameObject.CompareTag("Player1")))
        {
            // The integer Random.Range excludes its upper bound, so this picks Dart1 to Dart4.
            AudioManager.Play("Dart" + Random.Range(1, 5));
            hit.Invoke();            
        }

        ResetProjectile();
    }

    private void OnTriggerEnter(Collider other)
    {
        ResetProjectile();
    }
}
