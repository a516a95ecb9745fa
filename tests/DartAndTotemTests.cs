/*
 * Checks the players' darts and the totems from the spawner by driving the match through the
 * shared Play helpers and reading the printed lines and the scene. One test follows a single dart
 * from the shot to the hit or miss and its return. Another checks the limit of three darts and
 * their reload. A third follows a set of totems from their spawn, through being taken, to their
 * removal when the set ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The players' darts, and the totems that the spawner sends out in a set.
/// </summary>
public class DartAndTotemTests : Play
{
    [Fact]
    public void DartHitsTheOtherPaddleTakesAPointAndComesBack()
    {
        StartMatch();
        Park();
        // At x = -7 and moving left at 12 units/s, the ball covers 3.6 units in 0.3 s and passes
        // player 1's side, so player 2 scores and has a point for the dart to take.
        scene.Ball.transform.position = new Vector3(-7, -2.5f);
        BallBody.velocity = new Vector3(-12, 0);
        Do("wait 0.3");
        Park();
        Assert.Contains("ScorePlayer2: 1", Printed());
        Do("press LeftControl", "wait 0.1");
        // A shot makes a sound and drops player 1's dart count from 3 to 2.
        Assert.Equal(new[] { "sound: DartShoot", "NumProjPlayer1: 2" }, Printed());
        Do("wait 1.5");
        string[] lines = Printed();
        // A hit sound is any "Dart" sound other than the shot; the hit also takes player 2's point
        // back to 0, and the dart returns under Paddle1.
        Assert.Contains(lines, l => l.StartsWith("sound: Dart") && l != "sound: DartShoot");
        Assert.Contains("ScorePlayer2: 0", lines);
        Assert.Equal(scene.Paddle1.transform, scene.Dart1.transform.parent);
        Do("press LeftControl", "wait 1.5");
        // Player 2 is already at 0, so a second hit prints no new score.
        Assert.DoesNotContain(Printed(), l => l.StartsWith("ScorePlayer2"));

        // Holding W for 1 s takes Paddle1 to its top edge at 4.1, out of the line of Paddle2's
        // dart, so the dart misses, no point is lost and the dart still comes back.
        Do("hold W 1", "press RightControl", "wait 1.5");
        lines = Printed();
        Assert.Contains("sound: DartShoot", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("ScorePlayer1"));
        Assert.Equal(scene.Paddle2.transform, scene.Dart2.transform.parent);
        Vector3 shown = scene.Texts["NumProjPlayer1"].transform.position;
        // The expected height comes from Paddle1's rise of 3.1 units, from 1 to 4.1, at 540/6
        // pixels per unit above 540, which shows that the counter follows its paddle.
        Assert.Equal(540 + 3.1f / 6 * 540, shown.y, 1);
        Do("press P", "click Restart", "wait 1");
        Assert.DoesNotContain("NumProj", Look());
    }

    [Fact]
    public void DartsAreThreeAtMostAndOneComesBackEveryThreeSeconds()
    {
        StartMatch();
        Park();
        Do("wait 4");
        Assert.Equal(3, scene.Dart1.NumShoot);
        Do("press LeftControl");
        Assert.Equal(2, scene.Dart1.NumShoot);
        Do("wait 3.1");
        Assert.Equal(3, scene.Dart1.NumShoot);

        // Setting a large reloadTime stops Dart2 from reloading, so four shots can show that only
        // three are ever fired.
        Host.Set(scene.Dart2, "reloadTime", 1000);
        Do("hold W 1");
        Printed();
        for (int shot = 0; shot < 4; shot++)
        {
            Do("press RightControl", "wait 1.6");
        }
        Assert.Equal(3, Printed().Count(l => l == "sound: DartShoot"));
        Assert.Equal(0, scene.Dart2.NumShoot);
        Assert.DoesNotContain("NumProjPlayer2", Look());
    }

    [Fact]
    public void TotemsComeOutBounceInsideTheirWallAndGiveTheirPowerUpToTheLastPaddle()
    {
        StartMatch();
        Park();
        Do("wait 1.9");
        Totem[] out1 = Out();
        // By 1.9 s the first set of four totems is out, two of them above y = 0.
        Assert.Equal(4, out1.Length);
        Assert.Equal(2, out1.Count(t => t.transform.position.y > 0));
        float firstSpawn = Time.time;
        while (Time.time < firstSpawn + 6.5f)
        {
            Host.Frame();
            // Each frame, every totem must stay inside its bounds: x from -6 to 6 and y from -2.6
            // to 4.6.
            Assert.All(Out(), t => Assert.InRange(t.transform.position.x, -6, 6));
            Assert.All(Out(), t => Assert.InRange(t.transform.position.y, -2.6f, 4.6f));
        }

        Totem passed = Out()[0];
        scene.Ball.transform.position = passed.transform.position - new Vector3(1, 0);
        // At 5 units/s the ball covers 2 units in 0.4 s, which takes it from 1 unit left of the
        // totem to past it, yet all four totems are still out afterwards.
        BallBody.velocity = new Vector3(5, 0);
        Do("wait 0.4");
        Assert.Equal(4, Out().Length);
        Printed();
        string taken = Out()[1].name;
        Take(taken, scene.Paddle2);
        // Only one of the two takes removes a totem, so three stay out, and the name of the first
        // take is the one printed for player 2.
        Take(Out()[0].name, scene.Paddle2);
        Park();
        string[] lines = Printed();
        Assert.Equal(3, Out().Length);
        Assert.Contains("sound: " + taken, lines);
        Assert.Contains("PowerUpPlayer2: " + taken, lines);
        while (Time.time < firstSpawn + 8.2f)
        {
            Host.Frame();
        }
        Assert.Equal(4, Out().Length);

        Take("crab", scene.Paddle1);
        Park();
        Do("wait 5.2");
        Assert.NotEmpty(Out());
        // A wait of 50 s runs the set to its end, which clears every totem and player 1's power-up
        // and its label.
        Do("wait 50");
        Assert.Empty(Out());
        Assert.Contains("Winner: ", string.Join("\n", Printed()));
        Assert.False(scene.Paddle1.ActivePowerUp);
        Assert.Equal("", scene.Paddle1.textpowerup.text);

        // Frames run until the ball is active again, capped at 600 frames. After that, no totems
        // come out within 0.5 s, and four are out 1.5 s later.
        for (int i = 0; i < 600 && !scene.Ball.gameObject.activeSelf; i++)
        {
            Host.Frame();
        }
        Park();
        Do("wait 0.5");
        Assert.Empty(Out());
        Do("wait 1.5");
        Assert.Equal(4, Out().Length);
    }
}
