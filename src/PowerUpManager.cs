/*
 * Runs the timed power-ups of a two-player paddle game. Each PowerUp method records the power-up
 * in the owner's flag table, applies an effect to the ball, a spawner or a paddle, and starts a
 * coroutine that waits the configured seconds and then calls the matching Disable method. The
 * owner is player 1 when ball.PaddleLeft is true and player 2 otherwise, and effects aimed at the
 * opponent go to the other paddle. Each Disable method undoes its effect and calls
 * DeactivatePowerUp, which clears the flag and the label for whichever players hold it.
 * DisableAllEffects stops every pending timer and undoes everything at once, and the deer and
 * whale methods read each other's flags so the two size changes combine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Every effect method reaches the ball, both paddles, both spawners and both bee projectiles
/// through the serialized references below, so each of them must be assigned in the inspector
/// before a power-up is used.
/// </summary>
public class PowerUpManager : MonoBehaviour
{
    /// <summary>
    /// Its PaddleLeft value, read at each pickup, decides which player owns the power-up and
    /// therefore which paddle the effect lands on.
    /// </summary>
    [SerializeField]
    private Ball ball;

    //paddle of player 1
    [SerializeField]
    private Paddle paddle1;

    //paddle of player 2
    [SerializeField]
    private Paddle paddle2;

    //rhino spawner
    [SerializeField]
    private RhinoSpawner rhinoSpawner;

    //obstacle spawner
    [SerializeField]
    private ObstacleSpawner obstacleSpawner;

    //projectile bees spawner of player 1 and player 2
    [SerializeField]
    private ProjectileBees projbees1;

    [SerializeField]
    private ProjectileBees projbees2;            

    //Options available only in inspector
    #region [Serialized properties]
    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up wolf")]
    private float effectDurationWolf = 5;

    /// <summary>
    /// This and the other effectDuration fields are the WaitForSeconds delays of the timer
    /// coroutines, in scaled game time, so a paused time scale also pauses the countdowns.
    /// </summary>
    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up crab")]
    private float effectDurationCrab = 10;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up octopus")]
    private float effectDurationOctopus = 5;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up whale")]
    private float effectDurationWhale = 5;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up deer")]
    private float effectDurationDeer = 5;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up mole")]
    private float effectDurationMole = 1;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up cheetah")]
    private float effectDurationCheetah = 10;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up rhino")]
    private float effectDurationRhino = 5;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up frog")]
    private float effectDurationFrog = 10;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up beaver")]
    private float effectDurationBeaver = 10;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up chameleon")]
    private float effectDurationChameleon = 1f;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up eagle")]
    private float effectDurationEagle = 2f;

    [SerializeField]
    [Tooltip("Numbers of seconds of the power-up sponge")]
    private float effectDurationSponge = 1f;

    /// <summary>
    /// Used by the wolf power-up: a value of 30 gives a factor of 1 - 30/100 = 0.7 on the
    /// opponent's IceMultiplier.
    /// </summary>
    [SerializeField]
    [Tooltip("Percentual of the slow movemenent effect")]
    [Range(0, 100)]
    private float percentualEffectIce = 30;

    /// <summary>
    /// Used by the cheetah power-up: a value of 40 gives a factor of 1 + 40/100 = 1.4 on the
    /// owner's CheetahAdder.
    /// </summary>
    [SerializeField]
    [Tooltip("Percentual of the speed movemenent effect")]
    [Range(0, 100)] 
    private float percentualEffectCheetah = 40;

    /// <summary>
    /// Magnitude of the opponent's OctopusAdder; its sign is chosen at random at each pickup.
    /// </summary>
    [SerializeField]
    private float octopusForce = 3.5f;

    /// <summary>
    /// Distance passed to MoveForward on both paddles at once when frog is picked up.
    /// </summary>
    [SerializeField]
    private float frogShift = 2.25f;

    /// <summary>
    /// Passed to IncreseSize by the whale pickup, and again by the deer disable when the opponent's
    /// whale is still active.
    /// </summary>
    [SerializeField]
    private float whaleIncreaseSize = 1;

    /// <summary>
    /// Passed to DecreseSize by the deer pickup, and again by the whale disable when the opponent's
    /// deer is still active.
    /// </summary>
    [SerializeField]
    private float DeerDecreaseSize = 0.7f;
    #endregion

    //dictionarys that contain information about all the player's powerups
    private Dictionary<string, bool> dicPowerUpP1 = new Dictionary<string, bool>()
    {
        {"wolf", false },
        {"eagle", false },
        {"octopus", false },
        {"whale", false },
        {"deer", false },
        {"mole", false },
        {"cheetah", false },
        {"rhino", false },
        {"frog", false },
        {"beaver", false },
        {"crab", false },
        {"chameleon", false },
        {"sponge", false },
        {"bees", false },
        {"lama", false }
    };
    
    /// <summary>
    /// Has the same keys as player 1's table. DeactivatePowerUp indexes both tables by key, so a
    /// name missing from either throws KeyNotFoundException there.
    /// </summary>
    private Dictionary<string, bool> dicPowerUpP2 = new Dictionary<string, bool>()
    {
        {"wolf", false },
        {"eagle", false },
        {"octopus", false },
        {"whale", false },
        {"deer", false },
        {"mole", false },
        {"cheetah", false },
        {"rhino", false },
        {"frog", false },
        {"beaver", false },
        {"crab", false },
        {"chameleon", false },
        {"sponge", false },
        {"bees", false },
        {"lama", false }
    };

    //disable all the effects
    public void DisableAllEffects()
    {
        // The pending timers are stopped first, so none of them fires later and undoes an effect
        // gained after this reset.
        StopAllCoroutines();
        
        // Each Disable call clears both players' flags for its power-up and undoes the effect on
        // both paddles, so the calls run whether or not that power-up is active.
        DisablePowerUpEagle();
        DisablePowerUpChameleon();
        DisablePowerUpSponge();
        DisablePowerUpMole();
        DisablePowerUpWolf();
        DisablePowerUpRhino();
        DisablePowerUpFrog();
        DisablePowerUpCrab();
        // Whale is disabled before deer. Where one player holds whale and the other deer, whale's
        // disable shrinks the whale's paddle, and deer's disable, finding the whale flag cleared,
        // resets it.
        DisablePowerUpWhale();
        DisablePowerUpDeer();
        DisablePowerUpCheetah();
        DisablePowerUpOctopus();
        DisablePowerUpBeaver();

        paddle1.ResetPowerUps();
        paddle2.ResetPowerUps();

        //disable the lamas effect
        foreach (var projec in paddle1.GatlingObj.GetComponentsInChildren<ProjectileLama>())
        {
            // Lama has no timer. Its projectiles are reset only while the gatling object is
            // active, and each ResetProjectile call also runs DeactivatePowerUp("lama").
            if(paddle1.GatlingObj.activeSelf)
            {
                projec.ResetProjectile();
            }
        }

        foreach (var projec in paddle2.GatlingObj.GetComponentsInChildren<ProjectileLama>())
        {
            if (paddle2.GatlingObj.activeSelf)
            {
                projec.ResetProjectile();
            }
        }

        //disable the bees effect
        if (projbees1.gameObject.activeInHierarchy)
        {
            // ResetProjectile puts the bee back beside the centre and clears the bees flag through
            // DeactivatePowerUp.
            projbees1.ResetProjectile();
        }

        if (projbees2.gameObject.activeInHierarchy)
        {
            projbees2.ResetProjectile();
        }
    }

    //active a specific powerup to a player
    public void SetPowerUpToPlayer(string totemName)
    {
        // The indexer assignment adds the key when it is absent, so a name not in the table is
        // stored as a new entry rather than rejected.
        if (ball.PaddleLeft)
        {
            dicPowerUpP1[totemName] = true;
        }
        else
        {
            dicPowerUpP2[totemName] = true;
        }
    }

    //active a specific powerups
    public void ShowEffectCurrentPowerUp(string name)
    {
        // Writes the label on the same side that SetPowerUpToPlayer credits; DeactivatePowerUp
        // empties it again.
        if (ball.PaddleLeft)
        {
            paddle1.textpowerup.text = name;
        }
        else
        {
            paddle2.textpowerup.text = name;
        }
    }


    //desactive a specific powerup
    public void DeactivatePowerUp(string totemName)
    {
        // If both players hold the same power-up, one call clears both.
        if (dicPowerUpP1[totemName])
        {
            // Besides the flag, the holder's ActivePowerUp and label are reset, so any expiring
            // power-up blanks that player's label, whatever name it shows.
            paddle1.ActivePowerUp = false;
            paddle1.textpowerup.text = "";
            dicPowerUpP1[totemName] = false;
        }
        if (dicPowerUpP2[totemName])
        {
            paddle2.ActivePowerUp = false;
            paddle2.textpowerup.text = "";
            dicPowerUpP2[totemName] = false;
        }
    }

    //the effect of the eagle power-up
    public void PowerUpEagle()
    {
        // Eagle, chameleon and sponge only toggle a ball effect, and their disable turns the
        // effect off no matter which player owned it.
        SetPowerUpToPlayer("eagle");

        ball.PowerUpEagle(true);

        // Each pickup starts its own timer. A second pickup before the first ends leaves two
        // timers, and the first one to finish turns the effect off for both players.
        StartCoroutine(WaitToDisablePowerUpEagle());
    }

    IEnumerator WaitToDisablePowerUpEagle()
    {
        yield return new WaitForSeconds(effectDurationEagle);
        DisablePowerUpEagle();
    }

    private void DisablePowerUpEagle()
    {
        DeactivatePowerUp("eagle");
        ball.PowerUpEagle(false);        
    }


    //the effect of the chameleon power-up
    public void PowerUpChameleon()
    {
        SetPowerUpToPlayer("chameleon");

        ball.PowerUpChameleon(true);

        StartCoroutine(WaitToDisablePowerUpChameleon());
    }

    IEnumerator WaitToDisablePowerUpChameleon()
    {
        yield return new WaitForSeconds(effectDurationChameleon);

        DisablePowerUpChameleon();
    }

    private void DisablePowerUpChameleon()
    {
        DeactivatePowerUp("chameleon");
        ball.PowerUpChameleon(false);
    }    


    //the effect of the sponge power-up
    public void PowerUpSponge()
    {
        SetPowerUpToPlayer("sponge");

        ball.PowerUpSponge(true);

        StartCoroutine(WaitToDisablePowerUpSponge());
    }

    IEnumerator WaitToDisablePowerUpSponge()
    {
        yield return new WaitForSeconds(effectDurationSponge);

        DisablePowerUpSponge();
    }

    private void DisablePowerUpSponge()
    {
        DeactivatePowerUp("sponge");
        ball.PowerUpSponge(false);
    }


    //the effect of the mole power-up
    public void PowerUpMole()
    {
        SetPowerUpToPlayer("mole");
        // Hides the opponent's paddle, for example paddle2 when player 1 owns the mole; the
        // disable clears Disappear on both paddles.
        if (ball.PaddleLeft)
        {
            paddle2.Disappear = true;
        }
        else
        {
            paddle1.Disappear = true;
        }

        StartCoroutine(WaitToDisablePowerUpMole());
    }

    IEnumerator WaitToDisablePowerUpMole()
    {
        yield return new WaitForSeconds(effectDurationMole);

        DisablePowerUpMole();
    }

    private void DisablePowerUpMole()
    {        
        DeactivatePowerUp("mole");
        paddle1.Disappear = false;
        paddle2.Disappear = false;
    }


    //the effect of the deer power-up
    public void PowerUpDeer()
    {
        SetPowerUpToPlayer("deer");

        //if the ball is on the left, the right totem it will loose sizes
        //and the other total if it has the whale it, it will get the whale-deer effect
        if (ball.PaddleLeft)
        {
            // If the opponent holds whale, its grown paddle is set back with ResetSize instead of
            // being shrunk, so the two effects cancel.
            if (dicPowerUpP2["whale"])
            {
                paddle2.ResetSize();
            }
            else
            {
                paddle2.DecreseSize(DeerDecreaseSize);
            }
        }
        else if (!ball.PaddleLeft)
        {
            if (dicPowerUpP1["whale"])
            {
                paddle1.ResetSize();
            }
            else
            {
                paddle1.DecreseSize(DeerDecreaseSize);
            }
        }

        StartCoroutine(WaitToDisablePowerUpDeer());
    }

    IEnumerator WaitToDisablePowerUpDeer()
    {
        yield return new WaitForSeconds(effectDurationDeer);
       
        DisablePowerUpDeer();
    }

    private void DisablePowerUpDeer()
    {
        //if the deer is disable, it will regain size, but if the whale is active
        //it will get the deer-whale effect
        if (dicPowerUpP1["deer"] && dicPowerUpP2["whale"])
        {
            // Example: player 1's deer and player 2's whale had cancelled, so when the deer ends,
            // player 2's paddle grows by whaleIncreaseSize again, as the whale alone would make
            // it.
            paddle2.IncreseSize(whaleIncreaseSize);
        }
        else if (dicPowerUpP1["deer"] && !dicPowerUpP2["whale"])
        {
            paddle2.ResetSize();
        }

        if (dicPowerUpP2["deer"] && dicPowerUpP1["whale"])
        {
            paddle1.IncreseSize(whaleIncreaseSize);
        }
        else if (dicPowerUpP2["deer"] && !dicPowerUpP1["whale"])
        {
            paddle1.ResetSize();
        }

        // The flags above must be read before this clears them; if the order were reversed, every
        // condition would be false and no paddle size would be restored.
        DeactivatePowerUp("deer");
    }


    //the effect of the whale power-up
    public void PowerUpWhale()
    {
        SetPowerUpToPlayer("whale");

        //if the ball is on the left, the right totem it will grow
        //and the other total if it has the deer it will get teh deer-whale effect
        if (ball.PaddleLeft)
        {
            // The opponent's deer has shrunk the owner's paddle, so ResetSize cancels the shrink
            // instead of growing the paddle.
            if (dicPowerUpP2["deer"])
            {
                paddle1.ResetSize();

            }
            else
            {
                paddle1.IncreseSize(whaleIncreaseSize);              
            }
        }
        else
        {
            if (dicPowerUpP1["deer"])
            {
                paddle2.ResetSize();
            }
            else
            {
                paddle2.IncreseSize(whaleIncreaseSize);
            }
        }

        StartCoroutine(WaitToDisablePowerUpWhale());
    }

    IEnumerator WaitToDisablePowerUpWhale()
    {
        yield return new WaitForSeconds(effectDurationWhale);

        DisablePowerUpWhale();
    }

    private void DisablePowerUpWhale()
    {
        //if the whale is disable, it will regain size, but if the deer is active
        //it will get the deer-whale effect
        if (dicPowerUpP1["whale"] && dicPowerUpP2["deer"])
        {
            // Example: player 1's whale ends while player 2's deer holds, so the paddle leaves the
            // cancelled state and shrinks by DeerDecreaseSize, as the deer alone would make it.
            paddle1.DecreseSize(DeerDecreaseSize);
        }
        else if (dicPowerUpP1["whale"] && !dicPowerUpP2["deer"])
        {
            paddle1.ResetSize();
        }

        if (dicPowerUpP2["whale"] && dicPowerUpP1["deer"])
        {
            paddle2.DecreseSize(DeerDecreaseSize);
        }
        else if (dicPowerUpP2["whale"] && !dicPowerUpP1["deer"])
        {
            paddle2.ResetSize();
        }

        // As in the deer disable, the flags must still be set when the checks above run.
        DeactivatePowerUp("whale");
    }


    //the effect of the crab power-up
    public void PowerUpCrab()
    {
        SetPowerUpToPlayer("crab");

        //invert the commands of the oponent player
        if (ball.PaddleLeft)
        {
            // Inverts the opponent's controls; the disable clears inversion on both paddles.
            paddle2.InvertCommand(true);
        }
        else
        {
            paddle1.InvertCommand(true);
        }

        StartCoroutine(WaitToDisablePowerUpCrab());
    }

    IEnumerator WaitToDisablePowerUpCrab()
    {
        yield return new WaitForSeconds(effectDurationCrab);

        DisablePowerUpCrab();
    }

    private void DisablePowerUpCrab()
    {
        DeactivatePowerUp("crab");
        paddle1.InvertCommand(false);
        paddle2.InvertCommand(false);
    }


    //the effect of the octopus power-up
    public void PowerUpOctopus()
    {
        SetPowerUpToPlayer("octopus");

        //give a random vertical direction to the drift of the other paddle
        int direction = UnityEngine.Random.value < 0.5 ? -1 : 1;
        
        if (ball.PaddleLeft)
        {
            // Example: with direction -1 the opponent gets OctopusAdder = 3.5 * -1 = -3.5, and the
            // disable sets both paddles back to 0.
            paddle2.OctopusAdder = octopusForce * direction;
        }
        else
        {
            paddle1.OctopusAdder = octopusForce * direction;
        }

        StartCoroutine(WaitToDisablePowerUpOctopus());
    }

    IEnumerator WaitToDisablePowerUpOctopus()
    {
        yield return new WaitForSeconds(effectDurationOctopus);

        DisablePowerUpOctopus();
    }

    private void DisablePowerUpOctopus()
    {
        DeactivatePowerUp("octopus");
        paddle1.OctopusAdder = 0;
        paddle2.OctopusAdder = 0;
    }


    //the effect of the rhino power-up
    public void PowerUpRhino()
    {
        SetPowerUpToPlayer("rhino");       
        if (ball.PaddleLeft)
        {
            // The wall side follows the owner, with true meaning player 1.
            rhinoSpawner.SpawnWall(true);
        }
        else
        {
            rhinoSpawner.SpawnWall(false);
        }
                        
        StartCoroutine(WaitToDisablePowerUpRhino());
    }

    IEnumerator WaitToDisablePowerUpRhino()
    {
        yield return new WaitForSeconds(effectDurationRhino);

        DisablePowerUpRhino();
    }

    private void DisablePowerUpRhino()
    {
        DeactivatePowerUp("rhino");
        // RemoveWall destroys the wall that the spawner stored last.
        rhinoSpawner.RemoveWall();
    }


    //the effect of the cheetah power-up
    public void PowerUpCheetah()
    {
        SetPowerUpToPlayer("cheetah");        
        // The multiplication compounds: two cheetahs before expiry give 1.4 * 1.4 = 1.96, and the
        // disable then sets both paddles straight to 1 rather than undoing one step.
        var percentCount = 1 + (percentualEffectCheetah / 100);
        
        if (ball.PaddleLeft)
        {
            paddle1.CheetahAdder *= percentCount;                    
        }
        else
        {
            paddle2.CheetahAdder *= percentCount;        
        }

        StartCoroutine(WaitToDisablePowerUpCheetah());
    }

    IEnumerator WaitToDisablePowerUpCheetah()
    {
        yield return new WaitForSeconds(effectDurationCheetah);

        DisablePowerUpCheetah();
    }

    private void DisablePowerUpCheetah()
    {
        DeactivatePowerUp("cheetah");
        paddle1.CheetahAdder = 1;
        paddle2.CheetahAdder = 1;
    }


    //the effect of the wolf power-up
    public void PowerUpWolf()
    {
        SetPowerUpToPlayer("wolf");
        // Example: 30 gives 0.7 on the opponent, two stacked wolves give 0.49, and the disable
        // sets both paddles to 1.
        var porcentCount = 1 - (percentualEffectIce / 100);

        if (ball.PaddleLeft)
        {
            paddle2.IceMultiplier *= porcentCount;
        }
        else
        {
            paddle1.IceMultiplier *= porcentCount;
        }

        StartCoroutine(WaitToDisablePowerUpWolf());
    }

    IEnumerator WaitToDisablePowerUpWolf()
    {
        yield return new WaitForSeconds(effectDurationWolf);

        DisablePowerUpWolf();
    }

    private void DisablePowerUpWolf()
    {
        DeactivatePowerUp("wolf");
        paddle1.IceMultiplier = 1;
        paddle2.IceMultiplier = 1;
    }


    //the effect of the frog power-up
    public void PowerUpFrog()
    {
        SetPowerUpToPlayer("frog");
        // Frog moves both paddles forward whoever picks it up; the owner is recorded only for the
        // flag and the label.
        paddle1.MoveForward(frogShift);
        paddle2.MoveForward(frogShift);
                
        StartCoroutine(WaitToDisablePowerUpFrog());
    }

    IEnumerator WaitToDisablePowerUpFrog()
    {
        yield return new WaitForSeconds(effectDurationFrog);

        DisablePowerUpFrog();
    }

    private void DisablePowerUpFrog()
    {
        DeactivatePowerUp("frog");
        // Both paddles return to their reset position, even when only one frog was taken.
        paddle1.ResetForwardPostion();
        paddle2.ResetForwardPostion();
    }


    //the effect of the lama power-up
    public void PowerUpLama()
    {
        // Lama starts no timer: the owner's paddle fires through Gatling, and the flag is cleared
        // when a lama projectile resets.
        SetPowerUpToPlayer("lama");

        if (ball.PaddleLeft)
        {
            paddle1.Gatling();
        }
        else
        {
            paddle2.Gatling();
        }
    }


    //the effect of the beaver power-up
    public void PowerUpBeaver()
    {
        SetPowerUpToPlayer("beaver");
        // The obstacles are not tied to either player; the disable calls ResetObstacles when the
        // beaver time ends.
        obstacleSpawner.SpawnObstacles();

        StartCoroutine(WaitToDisablePowerUpBeaver());
    }

    IEnumerator WaitToDisablePowerUpBeaver()
    {
        yield return new WaitForSeconds(effectDurationBeaver);

        DisablePowerUpBeaver();
    }

    private void DisablePowerUpBeaver()
    {
        DeactivatePowerUp("beaver");
        obstacleSpawner.ResetObstacles();
    }


}
