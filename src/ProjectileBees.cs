/*
 * Moves a bee projectile that flies from near the centre toward one side and reports a hit on that
 * side's player. Awake fixes the side from the world x position, and Fire detaches the bee and
 * sets its velocity. Any collision or trigger contact calls ResetProjectile, which hides the bee,
 * puts it back beside the centre, reparents it to its Totem and clears the bees power-up through
 * the PowerUpManager above it.
 */
using UnityEngine;
using UnityEngine.Events;

//projectile of the bees
public class ProjectileBees : MonoBehaviour
{
    [SerializeField]
    private float speed = 7.5f;

    [SerializeField]
    private UnityEvent hit;

    //components of the scene
    private Rigidbody pbody;
    private BoxCollider pcollider;
    private MeshRenderer pmesh;

    //totem childs
    private Totem parent;

    //bool to differenciate left and right player
    private bool left;

    private void Awake()
    {
        pbody = GetComponent<Rigidbody>();
        pcollider = GetComponent<BoxCollider>();
        pmesh = GetComponent<MeshRenderer>();
        parent = GetComponentInParent<Totem>();

        // The side is read once, from the world x at Awake: a bee starting at x < 0 flies left and
        // counts hits only on objects tagged Player1.
        if(transform.position.x < 0)
        {
            left = true;
        }
        else
        {
            left = false;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        //if collision with player it will throw an event
        if ((left && collision.gameObject.CompareTag("Player1")) || (!left  && collision.gameObject.CompareTag("Player2")))
        {
            hit.Invoke();
            AudioManager.Play("Dart" + Random.Range(1, 5));
            ResetProjectile();
        }
        else
        {
            ResetProjectile();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        ResetProjectile();
    }
    
    //function that fire the projectile
    public void Fire()
    {
        AudioManager.Play("DartShoot");
        // Detaching the bee means later movement of the Totem no longer carries it.
        this.transform.SetParent(null);

        pcollider.enabled = true;
        pmesh.enabled = true;

        if(left)
        {
            pbody.velocity = Vector3.left * speed;
        }
        else
        {
            pbody.velocity = Vector3.right * speed;
        }                
    }

    //reset the position and parent of the projectile
    public void ResetProjectile()
    {
        pmesh.enabled = false;
        pcollider.enabled = false;
        pbody.velocity = Vector3.zero;

        if(left)
        {
            // This is set in world space before SetParent, which keeps the world position by
            // default.
            this.transform.position = new Vector3(-0.5f, 0, 0);
        }
        else
        {
            this.transform.position = new Vector3(0.5f, 0, 0);
        }

        transform.SetParent(parent.transform);   
        // Clears the bees flag for whichever player holds it; this needs a PowerUpManager among
        // the bee's new parents.
        GetComponentInParent<PowerUpManager>().DeactivatePowerUp("bees");
    }
}
