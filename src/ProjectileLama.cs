using System;
using UnityEngine;
using UnityEngine.Events;

//the projectile of the power-up lamma
public class ProjectileLama : MonoBehaviour
{
    [SerializeField]
    private float speed = 3.5f;

    [SerializeField]
    private UnityEvent hit;

    [SerializeField]
    private int orientation = 0;

    //components of the scene
    private Rigidbody body;
    private BoxCollider pcollider;
    private MeshRenderer mesh;

    private bool playerLeft;

    //velocity before the last physics step, since a contact takes away the speed toward the wall
    private Vector3 lastVel;

    //starting tilt, which a bounce on a field wall changes
    private Quaternion startRotation;

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
        pcollider = GetComponent<BoxCollider>();
        mesh = GetComponent<MeshRenderer>();
        startRotation = transform.rotation;

        // Side is fixed once in Awake by the sign of the world x position.
        if (transform.position.x < 0)
        {
            playerLeft = true;
        }
        else
        {
            playerLeft = false;
        }

        // Keeps only the local y offset; local x and z become 0.
        this.transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
    }

    private void OnCollisionEnter(Collision collision)
    {
        //if it hit the player on the other side an event will occur and it will be ressting
        if ((playerLeft && collision.gameObject.CompareTag("Player2")) || (!playerLeft && collision.gameObject.CompareTag("Player1")))
        {
            hit.Invoke();
            AudioManager.Play("Dart" + UnityEngine.Random.Range(1, 5));
            ResetProjectile();
        }
        else if(collision.gameObject.CompareTag("FieldWall"))
        {                        
            // On a field wall it tilts 20 degrees, in a direction set by side and vertical travel,
            // then mirrors its vertical velocity from before the contact.
            transform.Rotate(Vector3.forward, (playerLeft ? -1 : 1) * Math.Sign(lastVel.y) * 20);
            body.velocity = new Vector3(lastVel.x, -lastVel.y, 0);
        }
        else
        {
            //reset it if it hits the different walls
            ResetProjectile();
        }      
    }

    private void FixedUpdate()
    {
        lastVel = body.velocity;
    }

    private void OnTriggerEnter(Collider other)
    {
        //reset it if it hits the different walls
        ResetProjectile();
    }

    public void Fire()
    {
        AudioManager.Play("DartShoot");
        mesh.enabled = true;
        pcollider.enabled = true;
        Vector3 newVelocity;

        if (playerLeft)
        {
            double angle;

            // Only the sign of the rotation quaternion's z component is used, not the actual tilt.
            if (transform.rotation.z > 0)
            {
                angle = 10 * Math.PI / 180;
            }
            else if (transform.rotation.z < 0)
            {
                angle = -10 * Math.PI / 180;
            }
            else
            {
                angle = 0;
            }

            // With angle 0.1745, tan gives about 0.176. The direction normalizes to about (0.985,
            // 0.174), which times speed 3.5 gives about (3.45, 0.61).
            newVelocity = new Vector3(1, (float)Math.Tan(angle), 0);

        }
        else
        {
            double angle;
            // The right side uses the opposite sign of z, mirroring the left.
            if (transform.rotation.z < 0)
            {
                angle = 10 * Math.PI / 180;
            }
            else if (transform.rotation.z > 0)
            {
                angle = -10 * Math.PI / 180;
            }
            else
            {
                angle = 0;
            }

            newVelocity = new Vector3(-1, (float)Math.Tan(angle), 0);                       
        }
        
        body.velocity = newVelocity.normalized * speed;
    }

    public void ResetProjectile()
    {
        pcollider.enabled = false;
        mesh.enabled = false;
        body.velocity = Vector3.zero;
        transform.rotation = startRotation;

        // The orientation sign picks the start slot at local y 0.6, -0.6 or 0; the right side
        // swaps the sign.
        if (playerLeft)
        {
            if(orientation > 0)
            {
                this.transform.localPosition = new Vector3(0, 0.6f, 0);
            }
            else if (orientation < 0)
            {
                this.transform.localPosition = new Vector3(0, -0.6f, 0);
            }
            else
            {                
                this.transform.localPosition = new Vector3(0, 0, 0);               
            }
        }
        else
        {
            if (orientation < 0)
            {
                this.transform.localPosition = new Vector3(0, 0.6f, 0);
            }
            else if (orientation > 0)
            {
                this.transform.localPosition = new Vector3(0, -0.6f, 0);
            }
            else
            {
                this.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
        // Clears the "lama" flag through the manager found among its parents.
        GetComponentInParent<PowerUpManager>().DeactivatePowerUp("lama");
    }
}
