/*
 * Creates and removes the rhino wall for the power-ups: SpawnWall instantiates the prefab under
 * this object on the owner's side, and RemoveWall destroys the stored wall.
 */
using UnityEngine;

//spawn the rhino wall for the power-up
public class RhinoSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject rhinoPrefab;

    private GameObject rhinoWall;             

    //spawn the wall
    public void SpawnWall(bool playerLeft)
    {
        rhinoWall = Instantiate(rhinoPrefab, this.gameObject.transform, true);
     
        if(playerLeft)
        {            
            // A left owner puts the wall at x = -7.75 and otherwise at 7.75, both at y = 1.
            rhinoWall.transform.position = new Vector3(-7.75f, 1);      
        }         
        else
        {
            rhinoWall.transform.position = new Vector3(7.75f, 1);
        }           
    }
    
    //remove wall
    public void RemoveWall()
    {
        Destroy(rhinoWall);
    }
}
