using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
///     Script used to manage the totem spawn.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    /// <summary>
    ///     Number of totems spawned at each spawn time.
    /// </summary>
    private readonly int numTotemToSpawn = 2;

    /// <summary>
    ///     Contains all the spawnable totems array.
    /// </summary>
    [SerializeField]
    private Totem[] totemArray;

    /// <summary>
    ///     Max number of totem that can spawn.
    /// </summary>
    [SerializeField]
    private int maxTotemRound = 4;



    /// <summary>
    ///     Random generator used to shuffle the totems indexes.
    /// </summary>
    private readonly System.Random rand = new System.Random();

    /// <summary>
    ///     Time before the first totems spawn.
    /// </summary>
    [Tooltip("Time before the first totems spawn")]
    [SerializeField]
    private float startingSpawnTime = 5;

    /// <summary>
    ///     Time between each totems spawn.
    /// </summary>
    [Tooltip("Time between each totems spawn")]
    [SerializeField]
    private int numSecondEachSpawn = 8;

    /// <summary>
    ///     Time from which the next spawn is counted.
    /// </summary>
    private float startTime;

    /// <summary>
    ///     Index to check if totems have already been drawn at least once since the first spawn
    /// </summary>
    private bool firstSpawn;

    /// <summary>
    ///     Flags to know how much totems are currently active.
    /// </summary>
    private int currentActiveTotem;


    /// <summary>
    ///     Variable used to increase the passed index of the indexList
    /// </summary>
    private int passedIndexes;

    /// <summary>
    ///     List used to spawn random totems
    /// </summary>
    private List<int> indexesList;

    private void Awake()
    {
        //list of the totems indexes
        indexesList = Enumerable.Range(0, totemArray.Length).ToList();

        //set current active to the max number possible
        currentActiveTotem = maxTotemRound;

        //set the index list's offset
        passedIndexes = maxTotemRound;


        // Deactivating one frame later lets Start run first, so the list is shuffled and startTime
        // is set before the object is switched off.
        StartCoroutine(DisableNextFrame());

    }

    /// <summary>
    ///     Disable the SpawnManager at start time because we don't want to see the totems moving.
    /// </summary>
    /// <returns></returns>
    private IEnumerator DisableNextFrame()
    {
        yield return null;
        gameObject.SetActive(false);
    }

    /// <summary>
    ///     start the first time line for the first spawn
    /// </summary>
    private void Start()
    {
        startTime = Time.time;
        // Start runs only once per object, so later reshuffles happen in ShuffleIndexArray.
        indexesList = indexesList.OrderBy(i => rand.Next()).ToList();
    }

    private void ShuffleIndexArray()
    {
        indexesList = indexesList.OrderBy(i => rand.Next()).ToList();
    }

    /// <summary>
    /// Changes the spawning position of the totems.
    /// </summary>
    /// <param name="i"> Index of the cicle </param>
    /// <param name="indexTotem"> Random index of the list</param>
    private void ChangeSpawnPos(int i, int indexTotem)
    {
        // The first half of the first wave goes up and the second half goes down; with
        // maxTotemRound 4, i 0 and 1 go up and 2 and 3 go down. Refill waves have i of 0 or 1, so
        // both totems go up.
        if (i < maxTotemRound / 2)
        {
            totemArray[indexTotem].transform.position += Vector3.up;
        }
        else
        {
            totemArray[indexTotem].transform.position += Vector3.down;
        }
    }


    /// <summary>
    ///     Invoke the first totem spawn, after a while spawn 2 totems, then time is restarted to simulate the reoccurence.
    /// </summary>
    private void Update()
    {
        if (!firstSpawn)
        {
            //if the seconds passed are higher than the starting time spawn all totems at startup
            if (Time.time > startTime + startingSpawnTime)
            {
                // Requires totemArray.Length >= maxTotemRound, or this index runs past the list.
                for (var i = 0; i < maxTotemRound; i++)
                {
                    var indexTotem = indexesList[i];
                    ChangeSpawnPos(i, indexTotem);
                    totemArray[indexTotem].Enable();
                }

                firstSpawn = true;
                startTime = Time.time;
            }
        }
        else
        {
            // if there are less totems active than the maximum and the time between spawns kicks in spawn 2 new totems
            if (currentActiveTotem < maxTotemRound &&
                Time.time > startTime + numSecondEachSpawn)
            {
                // Reshuffle only when the whole list has been used and the active count is zero.
                // Until then nothing spawns, because the loop bound stops at the list end.
                if (passedIndexes >= totemArray.Length && currentActiveTotem == 0)
                {
                    ShuffleIndexArray();
                    passedIndexes = 0;
                }

                var i = 0;
                var totemspawned = 0;

                // At most numTotemToSpawn per wave, never above maxTotemRound, never past the list
                // end. For example, with length 6, passedIndexes 4 and 2 active, it spawns indexes
                // 4 and 5, and passedIndexes becomes 6.
                while (i < numTotemToSpawn && currentActiveTotem < maxTotemRound &&
                       i + passedIndexes < totemArray.Length)
                {
                    var indexTotem = indexesList[i + passedIndexes];
                    ChangeSpawnPos(i, indexTotem);
                    totemArray[indexTotem].Enable();
                    currentActiveTotem++;
                    totemspawned++;
                    i++;
                }

                passedIndexes += totemspawned;

                // The timer restarts even when nothing spawned, so the next attempt waits a full
                // interval.
                startTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Decreases the number of the active totems when the totem is hitted
    /// </summary>
    public void DecreaseActiveTotem()
    {
        // The guard keeps the count from going below zero on extra hits.
        if (currentActiveTotem > 0)
        {
            currentActiveTotem--;
        }
    }

    /// <summary>
    /// Deactivate all the spawnable totems.
    /// </summary>
    public void DeactivateAllTotems()
    {
        foreach (var t in totemArray)
        {
            t.Deactivate();
        }
    }

    /// <summary>
    /// Reactivates all the totems.
    /// </summary>
    public void RiactivateAllTotems()
    {
        foreach (var t in totemArray)
        {
            t.Reactivate();
        }
    }

    
    /// <summary>
    /// Resets the spawn manager status
    /// </summary>
    public void ResetSpawn()
    {
        foreach (var t in totemArray)
        {
            t.Disable();
        }

        // Restores the same counters and offset that Awake sets, and the spawn clock that Start sets.
        firstSpawn = false;
        startTime = Time.time;
        ShuffleIndexArray();
        passedIndexes = maxTotemRound;
        currentActiveTotem = maxTotemRound;
    }
}
