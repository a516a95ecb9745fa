using System;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;

public class Ball : MonoBehaviour
{
    //ATTRIBUTES

    /// <value>Contains ball's starting speed.</value>
    [SerializeField] private float startingSpeed = 5;

    /// <value>Contains ball's speed.</value>
    [SerializeField] private float speed = 12;

    /// <value>Maximum ball's speed.</value>
    [SerializeField] private float maxSpeed = 30;

    /// <value>Contains ball's maxAngle.</value>
    [SerializeField][Tooltip("Max angle deviation when bounce with paddle")] private float maxAngle = 55;

    /// <value>Contains ball's MinAngle.</value>
    [SerializeField][Tooltip("Min angle deviation when bounce with paddle")] private float minAngle = 5;

    /// <value>Contains ball's bounciness strength.</value>
    [SerializeField][Tooltip("Strength apply to the bounce (multiply the current velocity)")] private float bouncy_strength = 1.05f;

    /// <value>Percentual of increasing ball velocity with power-up eagle/fire.</value>
    [SerializeField][Tooltip("Percentual of increasing ball velocity with power-up eagle/fire")][Range(0, 100)] private float percentualVelocityIncreaseEagle = 50;

    /// <value>Percentual of increasing ball velocity with power-up sponge.</value>
    [SerializeField][Tooltip("Percentual of increasing ball velocity with power-up sponge")][Range(0, 2)] private float spongeBounce = 1.3f;

    /// <value>Ball's color when 'power-up eagle/fire' is active.</value>
    [SerializeField] private Color eagleColor = Color.white;

    /// <value>Ball's color when 'power-up sponge' is active.</value>
    [SerializeField] private Color spongeColor = Color.white;

    /// <value>Contains paddle left reference.</value>
    [SerializeField] private Paddle pad1;

    /// <value>Contains paddle right reference.</value>
    [SerializeField] private Paddle pad2;

    /// <value>Contains wallUp reference.</value>
    [SerializeField] private GameObject wallUp;

    /// <value>Contains wallDown reference.</value>
    [SerializeField] private GameObject wallDown;

    /// <value>Contains if power-up eagle/fire is active.</value>
    private bool fire;

    /// <value>Contains if power-up sponge is active.</value>
    private bool sponge;

    /// <value>Collider's direction.</value>
    private Vector3 dir;

    /// <value>Collider's distance.</value>
    private float dist;

    /// <value>Contains if ball is hitting the paddle left.</value>
    private bool paddleLeft;

    /// <value>Contains if bouncing the bounciness is possible.</value>
    private bool canBounceIncreaseVelocity = true;

    /// <value>Counter of how many times the ball collided with walls together</value>
    private int stuckCounterWallDown;
    /// <value>Counter of how many times the ball collided with walls together</value>
    private int stuckCounterWallUp;
    /// <value>Counter of how many times the ball collided with paddle together</value>
    private int stuckCounterPaddle1;
    /// <value>Counter of how many times the ball collided with paddle together</value>
    private int stuckCounterPaddle2;

    /// <value>Contains the ball's last known velocity</value>
    private Vector3 lastVel;

    /// <value>Contains the bounciness strength that can be changed from settings</value>
    private float real_bouncy_strength = 1f;

    /// <value>Contains the ball's rigidbody.</value>
    private Rigidbody rb;

    /// <value>Contains the ball's mesh renderer.</value>
    private MeshRenderer mesh;

    /// <value>Contains the ball's trail renderer.</value>
    private TrailRenderer trailRenderer;

    /// <value>Contains the ball's box collider.</value>
    private BoxCollider bcollider;

    /// <value>Contains if the ball is bouncing for the first time from last reset.</value>
    private bool firstTouch = true;


    //PROPERTIES

    /// <value>Property <c>PaddleLeft</c> represents if the ball is touching the left paddle.</value>
    public bool PaddleLeft => paddleLeft;


    //METHODS

    /// <summary>
    /// Method <c>Awake</c> initializes values and sets the ball INACTIVE by default.
    /// </summary>
    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        mesh = GetComponent<MeshRenderer>();
        trailRenderer = GetComponent<TrailRenderer>();
        bcollider = GetComponent<BoxCollider>();
        // Awake runs once, so the ball starts inactive. Later activation does not call this again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Method <c>StartMovement</c> starts ball's movement with strating speed and with random angle.
    /// </summary>
    public void StartMovement()
    {
        // x is always ±1 and |y| is between 0.18 and 0.45. The launch speed is therefore 1.016 to
        // 1.097 times startingSpeed. The local minAngle hides the field of the same name.
        float mainAngle = Random.value < 0.5 ? -1 : 1;
        float minAngle = Random.value < 0.5 ? Random.Range(-0.45f, -0.18f) : Random.Range(0.18f, 0.45f);
        rb.velocity = new Vector3(mainAngle, minAngle, 0) * startingSpeed;
        lastVel = rb.velocity;

        // This re-allows growth. real_bouncy_strength stays at 1 after Update clears it until
        // ThirdSet runs again.
        canBounceIncreaseVelocity = true;
    }

    public void ThirdSet(bool val)
    {
        // Bounce growth applies only when this flag is true. Otherwise paddle bounces keep their
        // speed.
        real_bouncy_strength = val ? bouncy_strength : 1f;
    }

    /// <summary>
    /// Method <c>ResetValues</c> resets all the values to the ones used when the ball is INACTIVE.
    /// </summary>
    public void ResetValues()
    {
        firstTouch = true;
        // Power-ups are switched off before velocities are zeroed. The off branches divide the
        // velocity, and zeroing afterwards discards that result even when no power-up was on.
        ResetPowerUps();
        transform.position = new Vector3(0, 1, 0);
        lastVel = Vector3.zero;
        rb.velocity = Vector3.zero;
        gameObject.GetComponent<TrailRenderer>().Clear();
        // BallGhost layer means the ball ignores totems until a paddle side hit enables picking.
        gameObject.layer = LayerMask.NameToLayer("BallGhost");
    }

    /// <summary>
    /// Method <c>ResetPowerUps</c> deactivates all power-up present in this moment.
    /// </summary>
    public void ResetPowerUps()
    {
        PowerUpEagle(false);
        PowerUpChameleon(false);
        PowerUpSponge(false);
    }

    /// <summary>
    /// Method <c>EnablePowerUpPick</c> enables ball's collision with totem (power-up).
    /// </summary>
    private void EnablePowerUpPick()
    {
        gameObject.layer = LayerMask.NameToLayer("Ball");
    }

    /// <summary>
    /// Method <c>DisablePowerUpPick</c> disables ball's collision with totem (power-up).
    /// </summary>
    private void DisablePowerUpPick()
    {
        gameObject.layer = LayerMask.NameToLayer("BallGhost");
    }

    /// <summary>
    /// Method <c>PowerUpEagle</c> activates/deactivates the power-up eagle/fire.
    /// </summary>
    /// <param name="activate">Indicates if it needs to be activate (true) or deactivate (false).</param>
    public void PowerUpEagle(bool activate)
    {
        if (activate)
        {
            fire = true;
            // At 50 percent the factor is 1.5, so a speed of 12 becomes 18.
            lastVel *= (1 + percentualVelocityIncreaseEagle / 100f);
            rb.velocity = lastVel;
        }
        else
        {
            // The off branch divides by the same factor used by the on branch. Calling it without
            // a matching activation slows the ball.
            rb.velocity /= (1 + percentualVelocityIncreaseEagle / 100f);
            lastVel /= (1 + percentualVelocityIncreaseEagle / 100f);
            fire = false;
        }
    }

    /// <summary>
    /// Method <c>PowerUpChameleon</c> activates/deactivates the power-up chameleon.
    /// </summary>
    /// <param name="activate">Indicates if it needs to be activate (true) or deactivate (false).</param>
    public void PowerUpChameleon(bool activate)
    {
        if (activate)
        {
            mesh.enabled = false;
            trailRenderer.enabled = false;
        }
        else
        {
            mesh.enabled = true;
            trailRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Method <c>PowerUpSponge</c> activates/deactivates the power-up sponge.
    /// </summary>
    /// <param name="activate">Indicates if it needs to be activate (true) or deactivate (false).</param>
    public void PowerUpSponge(bool activate)
    {
        if (activate)
        {
            sponge = true;
            // Sponge reverses x and scales by spongeBounce. The default 1.3 turns (12, 4) into
            // (-15.6, 5.2).
            rb.velocity = new Vector3(-lastVel.x, lastVel.y, lastVel.z) * spongeBounce;
            lastVel = new Vector3(-lastVel.x, lastVel.y, lastVel.z) * spongeBounce;
        }
        else
        {
            rb.velocity /= spongeBounce;
            lastVel /= spongeBounce;
            sponge = false;
        }
    }

    /// <summary>
    /// Method <c>OnCollisionEnter</c> is executed when the ball has a collision.
    /// It's like the ball is a light ray, so reflects with the normal way: angle of incidence = angle of reflection.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Totem"))
        {
            AudioManager.Play(collision.gameObject.name);
            DisablePowerUpPick();
            // Restoring lastVel means picking up a totem does not deflect the ball. The power-up
            // goes to the paddle that touched the ball last. Picking stays disabled until a paddle
            // side hit re-enables it.
            rb.velocity = lastVel;
            if (paddleLeft)
                pad1.ActivePowerUp = true;
            else
                pad2.ActivePowerUp = true;
        }
        else
        {
            Vector3 nm = collision.GetContact(0).normal;
            if (nm.y != 0)
            {
                if (!collision.gameObject.CompareTag("Player1") && !collision.gameObject.CompareTag("Player2"))
                {
                    // Walls reflect lastVel, which is the velocity saved in FixedUpdate, not the
                    // post-contact rb.velocity.
                    rb.velocity = new Vector3(lastVel.x, -lastVel.y, 0);
                    AudioManager.Play("Ball" + (Random.Range(0, 2) + 1));
                }
                else
                {
                    AudioManager.Play("Paddle" + Random.Range(1,5));
                    if(firstTouch)
                    {
                        //makes sure the ball starts with the correct inclination after first touch
                        lastVel = (lastVel / startingSpeed) * speed;
                    }
                    if (collision.gameObject.CompareTag("Player1"))
                        paddleLeft = true;
                    else if (collision.gameObject.CompareTag("Player2"))
                        paddleLeft = false;
                    // The y sign is chosen away from the contact point. A hit below the ball's
                    // centre sends it upward, whatever its previous vertical direction.
                    rb.velocity = new Vector3(lastVel.x, collision.GetContact(0).point.y < transform.position.y ? Mathf.Abs(lastVel.y) : -Mathf.Abs(lastVel.y) , 0);
                    firstTouch = false;
                }
            }
            else if(nm.x != 0)
            {
                if (!collision.gameObject.CompareTag("Player1") && !collision.gameObject.CompareTag("Player2"))
                {
                    rb.velocity = new Vector3(-lastVel.x, lastVel.y, 0);
                    AudioManager.Play("Ball" + (Random.Range(0, 2) + 1));
                }
                else
                {
                    AudioManager.Play("Paddle" + Random.Range(3, 7));
                    if (collision.gameObject.CompareTag("Player1"))
                    {
                        paddleLeft = true;
                        // A paddle that already holds a power-up cannot pick up another. The ball
                        // passes through totems instead.
                        if (!pad1.ActivePowerUp)
                            EnablePowerUpPick();
                        else
                            DisablePowerUpPick();
                    }
                    else if (collision.gameObject.CompareTag("Player2"))
                    {
                        paddleLeft = false;
                        if (!pad2.ActivePowerUp)
                            EnablePowerUpPick();
                        else
                            DisablePowerUpPick();
                    }

                    if (firstTouch)
                    {
                        //makes sure the ball starts with the correct inclination after first touch
                        lastVel = (lastVel / startingSpeed) * speed;
                    }

                    float[] c = new float[collision.contactCount];
                    for (int i = 0; i < collision.contactCount; i++)
                    {
                        // This needs the paddle to have a Rigidbody, since collision.rigidbody
                        // supplies the reference centre.
                        c[i] = collision.GetContact(i).point.y - collision.rigidbody.position.y;
                    }
                    // This is the midpoint between the highest and lowest contact offsets from the
                    // paddle's rigidbody centre. Its sign picks up or down, and its size sets the
                    // angle.
                    float ctY1 = (c.Max() + c.Min()) / 2;
                    float mContactdYPositionSum = Mathf.Abs(collision.transform.position.y) + Mathf.Abs(ctY1);
                    bool up;
                    if (ctY1 >= 0) up = true;
                    else up = false;

                    // f is |ctY1| divided by half the paddle height, clamped to 0..1 by
                    // InverseLerp. The |y| terms cancel, so paddles below zero work too. For
                    // example, an offset of 1 on a paddle 4 tall gives f = 0.5.
                    float f = Mathf.InverseLerp(Mathf.Abs(collision.transform.position.y), Mathf.Abs(collision.transform.position.y) + (collision.transform.localScale.y / 2), Mathf.Abs(mContactdYPositionSum));
                    // The gap between 5 and 55 is far below 180, so LerpAngle acts as a plain
                    // Lerp. f = 0.5 gives 30 degrees.
                    double angle = Mathf.LerpAngle(minAngle, maxAngle, f);

                    const double DEG2RAD = Math.PI / 180.0;
                    angle *= DEG2RAD;

                    // The direction is normalised and then scaled by the current speed, so the
                    // bounce changes direction but not speed. At 30 degrees and speed 12 this
                    // gives roughly (10.39, 6).
                    Vector3 tan = new Vector3(1.0f, (float)Math.Tan(angle), 0f);
                    float currentSpeed = lastVel.magnitude;
                    Vector3 velocity = tan.normalized * currentSpeed;
                    // A positive normal x sends the ball along positive x, a negative one along
                    // negative x. velocity.y is positive here because the angle is between 5 and 55.
                    if (nm.x > 0f) // right side
                        rb.velocity = new Vector3(velocity.x, up == true ? velocity.y : -Math.Abs(velocity.y), 0) * real_bouncy_strength;
                    else // left side
                        rb.velocity = new Vector3(-velocity.x, up == true ? velocity.y : -Math.Abs(velocity.y), 0) * real_bouncy_strength;
                    firstTouch = false;
                }
            }
        }
    }

    /// <summary>
    /// Method <c>OnCollisionStay</c> is executed when the ball has a collision.
    /// It checks if ball collision has slowed down too much. If yes, it pushes the ball away.
    /// </summary>
    /// <param name="collision"></param>
    private void OnCollisionStay(Collision collision)
    {
        Paddle p = collision.gameObject.GetComponent<Paddle>();
        
        // Contact has slowed the ball below its saved speed, so the ball is pushed back out.
        if (rb.velocity.magnitude < lastVel.magnitude)
        {
            if (p != null && p.PlayerLeft)
            {
                if (transform.position.x > p.transform.position.x &&
                    (p.transform.position.y > 0f && p.transform.position.y > p.MaxYpaddle - transform.localScale.y ||
                    p.transform.position.y < 0f && p.transform.position.y <  p.MinYpaddle + transform.localScale.y))
                {
                    // The ball is pushed diagonally away from the wall the paddle is near, at the
                    // saved speed.
                    rb.velocity = p.transform.position.y > 0f ? new Vector3(1, -1, 0).normalized * lastVel.magnitude : new Vector3(1, 1, 0).normalized * lastVel.magnitude;
                }
                else if(collision.GetContact(0).normal.x != 0f)
                    rb.velocity = new Vector3(-lastVel.x, -lastVel.y, 0);
            }
            else if(p != null && !p.PlayerLeft)
            {
                if (transform.position.x < p.transform.position.x &&
                    (p.transform.position.y > 0f && p.transform.position.y > p.MaxYpaddle - transform.localScale.y ||
                    p.transform.position.y < 0f && p.transform.position.y < p.MinYpaddle + transform.localScale.y))
                {
                    rb.velocity = p.transform.position.y > 0f ? new Vector3(-1, -1, 0).normalized * lastVel.magnitude : new Vector3(-1, 1, 0).normalized * lastVel.magnitude;
                }
                else if(collision.GetContact(0).normal.x != 0f)
                    rb.velocity = new Vector3(-lastVel.x, -lastVel.y, 0);
            }
            else if (collision.gameObject.CompareTag("Obstacle"))
            {
                // Only a nearly flat vertical speed triggers this. The ball is nudged 0.1 off the
                // obstacle and its y is reflected.
                if (rb.velocity.y <= 0.5f && rb.velocity.y >= -0.5f)
                {
                    int m = collision.GetContact(0).normal.y < 0 ? 1 : -1;
                    transform.position = transform.position + m * new Vector3(0, 0.1f, 0);
                    rb.velocity = new Vector3(lastVel.x, -lastVel.y);
                }
            }
            else
            {
                //Corrects the velocity of the ball when it's too low on the y axis.
                if (rb.velocity.y <= 0.1f && rb.velocity.y >= -0.1f)
                    rb.velocity = new Vector3(lastVel.x, -lastVel.y);
            }
        }
        else
        {
            #region Balls stucked on borders, making a weird permanent vibration
            if (p != null && p.PlayerLeft)
            {
                if (transform.position.x > p.transform.position.x && transform.position.x < p.transform.position.x + p.transform.localScale.x / 2 + transform.localScale.x / 2
                    && (p.transform.position.y >= p.MaxYpaddle - transform.localScale.y - 0.01f || p.transform.position.y <= p.MinYpaddle + transform.localScale.y + 0.01f)) 
                    //if ball is touching a border but also is touching a paddle
                {
                    //moves ball, disables and enables collider otherwise triggers a OnCollisionExit that drops the velocity
                    bcollider.enabled = false;
                    // This steps 0.5 units per second back toward the field, then restores y
                    // reflected from lastVel.
                    transform.position += new Vector3(0.5f, 0, 0) * Time.deltaTime;
                    bcollider.enabled = true;
                    rb.velocity = new Vector3(lastVel.x, -lastVel.y, 0);
                }
            }
            else if(p != null && !p.PlayerLeft)
            {
                if (transform.position.x < p.transform.position.x && transform.position.x > p.transform.position.x - p.transform.localScale.x / 2 - transform.localScale.x / 2)
                {
                    if (p.transform.position.y >= p.MaxYpaddle - transform.localScale.y - 0.01f || p.transform.position.y <= p.MinYpaddle + transform.localScale.y + 0.01f)
                    {
                        //moves ball, disables and enables collider otherwise triggers an OnCollisionExit that drops the velocity
                        bcollider.enabled = false;
                        transform.position -= new Vector3(0.5f, 0, 0) * Time.deltaTime;
                        bcollider.enabled = true;
                        rb.velocity = new Vector3(lastVel.x, -lastVel.y, 0);
                    }
                }
            }

            #endregion
        }
    }

    /// <summary>
    /// FixedUpdate is called at a fixed interval
    /// </summary>
    private void FixedUpdate()
    {
        //saves last known velocity
        if (rb.velocity != Vector3.zero)
            lastVel = rb.velocity;

        #region counters for strange clipping bug situations
        // Each counter counts consecutive FixedUpdate steps of overlap and drops to zero on the
        // first step without overlap.
        if (Physics.ComputePenetration(
            bcollider, transform.position, transform.rotation,
            wallDown.GetComponent<BoxCollider>(), wallDown.transform.position, wallDown.transform.rotation,
            out dir, out dist))
        {
            stuckCounterWallDown++;
        }
        else
        {
            stuckCounterWallDown = 0;
        }
        if (Physics.ComputePenetration(
        bcollider, transform.position, transform.rotation,
        wallUp.GetComponent<BoxCollider>(), wallUp.transform.position, wallUp.transform.rotation,
        out dir, out dist))
        {
            stuckCounterWallUp++;
        }
        else
        {
            stuckCounterWallUp = 0;
        }

        if (Physics.ComputePenetration(
            bcollider, transform.position, transform.rotation,
            pad1.GetComponent<BoxCollider>(), pad1.transform.position, pad1.transform.rotation,
            out dir, out dist))
        {
            stuckCounterPaddle1++;
        }
        else
        {
            stuckCounterPaddle1 = 0;
        }

        if (Physics.ComputePenetration(
            bcollider, transform.position, transform.rotation,
            pad2.GetComponent<BoxCollider>(), pad2.transform.position, pad2.transform.rotation,
            out dir, out dist))
        {
            stuckCounterPaddle2++;
        }
        else
        {
            stuckCounterPaddle2 = 0;
        }

        // Restarts the ball if it has stayed stuck for too long
        if (stuckCounterWallDown >= 80 || stuckCounterWallUp >= 80 || stuckCounterPaddle1 >= 80 || stuckCounterPaddle2>= 80)
        {
            // ResetValues zeros velocity and sets firstTouch, so StartMovement must follow to
            // relaunch from the centre.
            ResetValues();
            StartMovement();
        }

        #endregion
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    private void Update()
    {
        // This checks the speed one more bounce would give. With 1.05, anything above about 28.57
        // trips it. Once cleared, the flag stays false until StartMovement.
        if (rb.velocity.magnitude * real_bouncy_strength > maxSpeed) //if is higher than max speed allowance, then it's going to disable bounciness
        {
            canBounceIncreaseVelocity = false;
        }

        if (!canBounceIncreaseVelocity)
        {
            real_bouncy_strength = 1f;
        }

        //change ball color of trail depending on which power-up is enabled/disabled
        if(fire)
        {
            trailRenderer.material.color = eagleColor;
        }
        else if (sponge)
        {
            trailRenderer.material.color = spongeColor;
        }
        else
        {
            trailRenderer.material.color = Color.white;
        }
    }
}
