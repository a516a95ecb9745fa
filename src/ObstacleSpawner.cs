using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
    /// <summary>
    /// This count must not exceed the length of xPos in SpawnObstacles, or the loop indexes past
    /// the end of it.
    /// </summary>
    readonly int numTotObstacles = 4; //parameter of the level
    [SerializeField]
    private GameObject obsactlePrefab;
    private GameObject[] obstacles; //array of prefabs or the same interface

    private void Awake()
    {
        obstacles = new GameObject[numTotObstacles];
    }

    public void SpawnObstacles()
    {
        float[] xPos = { -4f, -2f, 2f, 4f}; //posizioni in orizzontale (fisse)
        //spawn all obstacles
        for (int i = 0; i < numTotObstacles; i++)
        {
            obstacles[i] = Instantiate(obsactlePrefab, gameObject.transform, true);
            // Each slot has a fixed x, and its height is random between -2 and 4.
            obstacles[i].transform.position = new Vector3(xPos[i], Random.Range(-2f, 4f)); //random in altezza pay attention to position!
        }
    }

    public void ResetObstacles()
    {
        // This destroys the objects, but the array keeps its references until the next spawn
        // overwrites them.
        foreach (GameObject o in obstacles)
            Destroy(o);
    }

}
