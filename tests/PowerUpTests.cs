/*
 * Checks each power-up by making a paddle take it and measuring its effect, grouped by what it
 * acts on: paddles, the ball, the field and projectiles. The constructor keeps the spawner from
 * sending totems on its own and lengthens the set, so each test controls when power-ups arrive.
 * Seen, Moved and Goal read a paddle's shown line, measure its movement and score a goal. Most
 * checks then wait a little longer than an effect lasts, so that the next one starts from a plain
 * paddle and ball.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The fifteen power-ups, each taken by the ball from its totem, grouped by what they act on. The
/// spawner sends no totem of its own and the set lasts long enough for all of a group.
/// </summary>
public class PowerUpTests : Play
{
    public PowerUpTests()
    {
        // Both values are set before StartMatch, so the match starts with them: a 1000 s first
        // spawn that never comes during the test, and a 600 s set.
        Host.Set(scene.Spawner, "startingSpawnTime", 1000f);
        Host.Set(scene.Timer, "timerSet", 600);
        StartMatch();
    }

    /// <summary>
    /// Returns "" when the object is not shown, so the EndsWith and Contains checks on it fail
    /// instead of meeting a null.
    /// </summary>
    private string Seen(string name) => Look().Split('\n').FirstOrDefault(l => l.StartsWith(name + " at")) ?? "";

    /// <summary>
    /// How far the key moves the paddle in 0.1 s; the paddle is put back after.
    /// </summary>
    private float Moved(Paddle paddle, string key)
    {
        Vector3 start = paddle.transform.position;
        Do("hold " + key + " 0.1");
        // A plain paddle moves 1.2 units in 0.1 s. The paddle is put back afterwards, so later
        // checks start from the same spot.
        float moved = paddle.transform.position.y - start.y;
        paddle.transform.position = start;
        return moved;
    }

    /// <summary>
    /// Sends the ball into a goal: left gives player 2 a point, right player 1.
    /// </summary>
    private void Goal(int side)
    {
        // With side -1, the ball starts at x = -7 and moves left at 12 units/s, passing player 1's
        // side in 0.3 s; with side 1 it passes player 2's.
        scene.Ball.transform.position = new Vector3(side * 7, -2.5f);
        BallBody.velocity = new Vector3(side * 12, 0);
        Do("wait 0.3");
        Park();
    }

    [Fact]
    public void PaddlePowerUpsSlowSpeedInvertDriftResizeHideAndMoveForward()
    {
        Printed();
        Take("wolf", scene.Paddle1);
        Park();
        string[] lines = Printed();
        Assert.Contains("sound: wolf", lines);
        Assert.Contains("PowerUpPlayer1: wolf", lines);
        Assert.EndsWith("#6699FF", Seen("Paddle2"));
        // A wolf taken by player 1 slows Paddle2 from 1.2 to 0.84 units per 0.1 s, 0.7 times its
        // speed, and marks it blue until it wears off after about 5 s.
        Assert.Equal(0.84f, Moved(scene.Paddle2, "UpArrow"), 2);
        Do("wait 5.2");
        Assert.Contains("PowerUpPlayer1: ", Printed());
        Assert.EndsWith("#FFFFFF", Seen("Paddle2"));
        Assert.Equal(1.2f, Moved(scene.Paddle2, "UpArrow"), 2);

        Take("cheetah", scene.Paddle1);
        Park();
        Assert.EndsWith("#FFCC00", Seen("Paddle1"));
        // A cheetah speeds up the taker's own paddle to 1.68, 1.4 times 1.2.
        Assert.Equal(1.68f, Moved(scene.Paddle1, "W"), 2);
        Do("wait 10.2");

        Take("crab", scene.Paddle1);
        Park();
        Assert.EndsWith("#FF6666", Seen("Paddle2"));
        // A crab reverses the other paddle's keys, so up moves it down by 1.2.
        Assert.Equal(-1.2f, Moved(scene.Paddle2, "UpArrow"), 2);
        Do("wait 10.2");

        Take("octopus", scene.Paddle1);
        Park();
        Assert.EndsWith("#990099", Seen("Paddle2"));
        float y = scene.Paddle2.transform.position.y;
        Do("wait 0.5");
        // An octopus makes the other paddle drift about 1.75 units in 0.5 s with no key held.
        Assert.Equal(1.75f, Math.Abs(scene.Paddle2.transform.position.y - y), 1);
        Do("wait 5.2");

        Take("deer", scene.Paddle1);
        Park();
        Assert.Contains("size (0.3, 1.3) #996633", Seen("Paddle2"));
        Do("wait 5.2");
        Take("whale", scene.Paddle1);
        Park();
        Assert.Contains("size (0.3, 3) #000099", Seen("Paddle1"));
        Take("deer", scene.Paddle2);
        Park();
        // A deer taken by player 2 while Paddle1 is grown to 3 by a whale brings it back to 2.
        Assert.Equal(2, scene.Paddle1.transform.localScale.y, 3);
        Do("wait 5.5");
        Assert.Contains("size (0.3, 2) #FFFFFF", Seen("Paddle1"));

        Take("mole", scene.Paddle1);
        Park();
        string look = Look();
        // A mole hides the other paddle and its dart counter for about 1 s, while the taker's
        // counter stays.
        Assert.DoesNotContain("Paddle2 at", look);
        Assert.DoesNotContain("NumProjPlayer2", look);
        Assert.Contains("NumProjPlayer1", look);
        Do("wait 1.1");
        Assert.Contains("Paddle2 at", Look());

        Take("frog", scene.Paddle1);
        Park();
        Do("wait 1");
        Assert.InRange(scene.Paddle1.transform.position.x, -6.3f, -6.1f);
        Assert.InRange(scene.Paddle2.transform.position.x, 6.1f, 6.3f);
        Assert.EndsWith("#00CC00", Seen("Paddle2"));
        Do("wait 10.2");
        // A frog moves both paddles forward to about x = ±6.2 and marks the other paddle green.
        // About 10 s later, Paddle1 is back near x = -8.5.
        Assert.InRange(scene.Paddle1.transform.position.x, -8.6f, -8.5f);

        Take("whale", scene.Paddle1);
        Take("whale", scene.Paddle2);
        Park();
        Do("press P", "click Restart", "wait 3.2");
        Take("deer", scene.Paddle1);
        Park();
        // After a restart, a deer again leaves Paddle2 at 1.3 tall, the same as in the earlier
        // deer check.
        Assert.Contains("size (0.3, 1.3)", Seen("Paddle2"));
    }

    [Fact]
    public void BallPowerUpsSpeedItUpSendItBackAndHideIt()
    {
        Vector3 before = Take("eagle", scene.Paddle1);
        // An eagle multiplies the ball's speed by 1.5 at once, and its colour is gone after 2.1 s.
        Assert.Equal(before.magnitude * 1.5f, BallBody.velocity.magnitude, 1);
        Park();
        Assert.Contains("#FF6600", Look());
        Do("wait 2.1");
        Assert.DoesNotContain("#FF6600", Look());

        before = Take("sponge", scene.Paddle1);
        // A sponge reverses the ball's x velocity and multiplies both axes by 1.3: a velocity of
        // (5, 1) would become (-6.5, 1.3).
        Assert.Equal(-before.x * 1.3f, BallBody.velocity.x, 1);
        Assert.Equal(before.y * 1.3f, BallBody.velocity.y, 1);
        Park();
        Assert.Contains("#FFFF66", Look());
        Do("wait 1.1");

        Take("chameleon", scene.Paddle1);
        // A chameleon hides the ball for about 1 s.
        Assert.DoesNotContain("Ball at", Look());
        Do("wait 1.1");
        Assert.Contains("Ball at", Look());
    }

    [Fact]
    public void FieldPowerUpsWallTheOwnersGoalAndPutFourObstacles()
    {
        Take("rhino", scene.Paddle1);
        Park();
        // A rhino wall stands at x = -7.75, 8.2 tall and centred on y = 1, so a ball moving left
        // at x = -5 bounces back and player 2 does not score.
        Assert.Contains("RhinoWall(Clone) at (-7.75, 1) size (0.3, 8.2)", Look());
        scene.Ball.transform.position = new Vector3(-5, 3);
        BallBody.velocity = new Vector3(-12, 0);
        Printed();
        Do("wait 0.5");
        Assert.True(BallBody.velocity.x > 0);
        Assert.DoesNotContain("ScorePlayer2: 1", Printed());
        Park();
        Do("wait 5.2");
        Assert.DoesNotContain("RhinoWall", Look());

        Take("beaver", scene.Paddle1);
        Park();
        string[] obstacles = Look().Split('\n').Where(l => l.StartsWith("Obstacle(Clone) at")).ToArray();
        // Split(' ')[2] is the x part of "Obstacle(Clone) at (x, y) ...", so the four obstacles
        // stand at x = -4, -2, 2 and 4.
        Assert.Equal(new[] { "(-4,", "(-2,", "(2,", "(4," }, obstacles.Select(l => l.Split(' ')[2]));
        Do("wait 10.2");
        Assert.DoesNotContain("Obstacle", Look());
    }

    [Fact]
    public void ProjectilePowerUpsTakeAPointFromThePaddleTheyHit()
    {
        Park();
        // One goal on each side gives both players a point, for the bees to take away.
        Goal(-1);
        Goal(1);
        scene.Paddle1.transform.position = new Vector3(-8.5f, 0);
        scene.Paddle2.transform.position = new Vector3(8.5f, 0);
        Printed();
        Take("bees", scene.Paddle1);
        Park();
        // Bees fly out from the middle at 7.5 units/s toward both paddles, now at x = ±8.5. Each
        // bee takes a point from the paddle it hits and makes one hit sound, and afterwards a bee
        // is found under the bees totem.
        Assert.Equal(-7.5f, scene.BeeLeft.GetComponent<Rigidbody>().velocity.x);
        Assert.Equal(7.5f, scene.BeeRight.GetComponent<Rigidbody>().velocity.x);
        Do("wait 1.2");
        string[] lines = Printed();
        Assert.Contains("ScorePlayer1: 0", lines);
        Assert.Contains("ScorePlayer2: 0", lines);
        Assert.Equal(2, lines.Count(l => l.StartsWith("sound: Dart") && l != "sound: DartShoot"));
        Assert.Equal(scene.Totems["bees"].transform, scene.BeeLeft.transform.parent);

        Goal(-1);
        Do("hold W+UpArrow 1");
        Take("lama", scene.Paddle1);
        Park();
        Rigidbody[] lamas = scene.Paddle1.GatlingObj.GetComponentsInChildren<ProjectileLama>().Select(l => l.GetComponent<Rigidbody>()).ToArray();
        // Holding both keys moves both paddles up by the same amount. The llama gatling then fires
        // three shots, one upward, one level and one downward, each with a shot sound.
        Assert.True(lamas[0].velocity.y > 0 && lamas[1].velocity.y == 0 && lamas[2].velocity.y < 0);
        Assert.Equal(3, Printed().Count(l => l == "sound: DartShoot"));
        Do("wait 1");
        Assert.True(lamas[0].velocity.y < 0);
        Do("wait 4");
        lines = Printed();
        Assert.Contains("ScorePlayer2: 0", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("warning"));
        Do("wait 2");
        Take("lama", scene.Paddle1);
        // After another take, the first llama is moving upward again.
        Assert.True(lamas[0].velocity.y > 0);
    }
}
