using UnityEngine;
using UnityEngine.Events;

//this class is the goal scored that throws an event when the ball enter
public class ScoreZone : MonoBehaviour
{
    public UnityEvent goal;
   
    private void OnTriggerEnter(Collider other)
    {
        // Only colliders carrying a Ball component score; anything else entering is ignored.
        if(other.GetComponent<Ball>() != null)
        {
            goal.Invoke();
        }
    }

}
