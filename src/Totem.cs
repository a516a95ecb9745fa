using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
///     Script for the totem activation.
/// </summary>
public class Totem : MonoBehaviour
{
    /// <summary>
    ///     Speed of the totem.
    /// </summary>
    [SerializeField] private float speed = 2f;

    /// <summary>
    ///     Event that is attached to each totem's instance in order to be triggered with a certain probability.
    /// </summary>
    [SerializeField] private UnityEvent eventPowerUp;

    [SerializeField] private TextMeshProUGUI catchPhrase;
    private UnityEvent backUpEventPowerUp;

    /// <summary>
    ///     Induces the simultaneous activation of the totem and its child.
    /// </summary>
    private bool active;
    private Vector3 lastVel;

    /// <summary>
    ///     Totem's rigidbody.
    /// </summary>
    private Rigidbody rb;

    private MeshRenderer mesh;

    private BoxCollider tcollider;


    /// <summary>
    ///     In Awake, the rigidbody, mesh and collider are brought up to references.
    /// </summary>
    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        mesh = GetComponent<MeshRenderer>();
        tcollider = GetComponent<BoxCollider>();
        // The backup is taken here, so Reactivate before any Deactivate restores the inspector
        // event.
        backUpEventPowerUp = eventPowerUp;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Ball"))
        {
            // Return early so the bounce reflection below is not applied to a ball hit.
            Disable();
            GetComponentInParent<SpawnManager>()
                .DecreaseActiveTotem(); //decrease the total amount of totems currently active

            return;
        }

        // Reflects the velocity stored before contact, since physics has already changed
        // rb.velocity. Any contact with a non-zero y normal flips only y, and z is forced to 0.
        var normal = collision.GetContact(0).normal;
        if (normal.y != 0)
        {
            rb.velocity = new Vector3(lastVel.x, -lastVel.y, 0);
        }
        else if (normal.x != 0)
        {
            rb.velocity = new Vector3(-lastVel.x, lastVel.y);
        }
    }

    /// <summary>
    ///     Manage physics
    /// </summary>
    private void Update()
    {
        // If physics has slowed the totem, it restarts at full speed in a new random direction.
        if (active == true && rb.velocity.magnitude < lastVel.magnitude)
        {
            StartMovement();
            return;
        }

        // A zero vertical speed would leave it bouncing only sideways. The new y is 0.2 to 0.8 in
        // either direction and is not multiplied by speed.
        if (active == true && rb.velocity.y == 0)
        {
            rb.velocity = new Vector3(lastVel.x,
                Random.value < 0.5 ? Random.Range(-0.8f, -0.2f) : Random.Range(0.2f, 0.8f));
        }
        else
        {
            lastVel = rb.velocity;
        }
    }

    /// <summary>
    ///     Call the event powerUp when the totem disappears.
    /// </summary>
    private void OnBecameInvisible()
    {
        // Null after Deactivate or on quit, so no power-up is granted.
        if (eventPowerUp == null)
        {
            return;
        }


        var powerUpManager = GetComponentInParent<PowerUpManager>();

        powerUpManager.ShowEffectCurrentPowerUp(catchPhrase.text);

        //call powerUp in PowerUpManager by event
        eventPowerUp.Invoke();
    }

    //this function removes the persisting events listeners added by the developer in gameobject's inspector

    /// <summary>
    ///     Empties the event listeners list on quitting the game.
    /// </summary>
    private void OnApplicationQuit()
    {
        eventPowerUp = null;
    }

    /// <summary>
    ///     Starts totem movement in a random direction.
    /// </summary>
    public void StartMovement()
    {
        var directionx = Random.value < 0.5 ? -1 : 1;
        // Vertical stays 0.2 to 0.8 in either direction, never near zero. With speed 2, x is ±2
        // and y is ±0.4 to ±1.6.
        var directiony = Random.value < 0.5 ? Random.Range(-0.8f, -0.2f) : Random.Range(0.2f, 0.8f);

        rb.velocity = new Vector3(directionx, directiony, 0) * speed;

        lastVel = rb.velocity;
    }

    /// <summary>
    ///     Totem deactivation.
    /// </summary>
    public void Disable()
    {
        active = false;
        rb.velocity = Vector3.zero;
        // Parks at the origin; SpawnManager.ChangeSpawnPos offsets from here.
        transform.position = Vector3.zero;

        mesh.enabled = false;
        tcollider.enabled = false;
    }

    /// <summary>
    ///     Totem enable.
    /// </summary>
    public void Enable()
    {
        mesh.enabled = true;
        tcollider.enabled = true;
        active = true;

        StartMovement();
    }

    public void PowerUpBees()
    {
        var powerUpManager = GetComponentInParent<PowerUpManager>();
        powerUpManager.SetPowerUpToPlayer("bees");

        var children = GetComponentsInChildren<ProjectileBees>();

        foreach (var child in children)
        {
            child.Fire();
        }
    }

    /// <summary>
    ///     This function can be used to deactivate the totem's powerup (removing references to its eventlist).
    /// </summary>
    public void Deactivate()
    {
        if (eventPowerUp != null)
        {
            // The guard keeps a second Deactivate from overwriting the backup with null.
            backUpEventPowerUp = eventPowerUp;     //try to save the actual event list
        }

        eventPowerUp = null; //remove the event list
    }

    /// <summary>
    ///     This function can be used to re-activate the totem's powerup (adding references to its eventlist).
    /// </summary>
    public void Reactivate()
    {
        eventPowerUp = backUpEventPowerUp;
    }
}
