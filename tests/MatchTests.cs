/*
 * Plays whole matches through the scene and the example's commands, checking what is printed and
 * shown at each stage. The stages are the start countdown and serve, paddle limits, the ball's
 * bounces and scoring, the ends of sets, the tiebreak, the end of the match, pause, the menus and
 * the sound options. Each test starts from its own scene, and Printed returns the lines printed
 * since the last call to it, so a test calls it to clear the old lines before it acts.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A match from the start menu to its winner, through the example's scene and commands.
/// </summary>
public class MatchTests : Play
{
    [Fact]
    public void PlayShowsTwoPhrasesCountsDownAndServesTheBall()
    {
        StartMatch();
        string[] lines = Printed();
        // Substring(15) cuts the "PhrasePlayerN: " prefix, which is 15 characters long, and the
        // two phrases shown must differ.
        string[] phrases = lines.Where(l => l.StartsWith("PhrasePlayer")).Select(l => l.Substring(15)).ToArray();
        Assert.Equal(2, phrases.Length);
        Assert.NotEqual(phrases[0], phrases[1]);
        // Substring(11) cuts "CountDown: ", so the countdown must show exactly 3, 2, 1, GO, in
        // that order.
        Assert.Equal(new[] { "3", "2", "1", "GO" }, lines.Where(l => l.StartsWith("CountDown: ")).Select(l => l.Substring(11)));
        Assert.Contains("Timer: 60", lines);
        Assert.Contains("ScorePlayer1: 0", lines);
        Assert.Contains("ScorePlayer2: 0", lines);
        Assert.Contains("sound: BkgSets", lines);
        // The ball is served from near the centre, between 0.01 and 1 unit from it along x.
        Assert.InRange(Math.Abs(scene.Ball.transform.position.x), 0.01f, 1);
        Assert.Contains("Ball at", Look());
        Do("wait 1.1");
        Assert.Contains("Timer: 59", Printed());
    }

    [Fact]
    public void EachStartDrawsAnotherRandomSequence()
    {
        Scene.Build();
        // The two builds must draw different first random values, which shows that each build
        // seeds the random sequence afresh.
        float first = UnityEngine.Random.value;
        Scene.Build();
        Assert.NotEqual(first, UnityEngine.Random.value);
    }

    [Fact]
    public void KeysMoveEachPaddleUntilTheFieldsEdge()
    {
        StartMatch();
        Do("hold W 0.1");
        // Paddle2 stays at its start height of 1 while Paddle1 rises about 1.2 units in 0.1 s,
        // about 12 units/s.
        Assert.InRange(scene.Paddle1.transform.position.y, 2.1f, 2.3f);
        Assert.Equal(1, scene.Paddle2.transform.position.y, 3);
        // At that speed, 0.6 s would carry each paddle 7.2 units, more than the field allows, so
        // each one stops at its edge: 4.1 at the top and -2.1 at the bottom.
        Do("hold W+DownArrow 0.6");
        Assert.Equal(4.1f, scene.Paddle1.transform.position.y, 3);
        Assert.Equal(-2.1f, scene.Paddle2.transform.position.y, 3);
        Do("hold S+UpArrow 0.6");
        Assert.Equal(-2.1f, scene.Paddle1.transform.position.y, 3);
        Assert.Equal(4.1f, scene.Paddle2.transform.position.y, 3);
    }

    [Fact]
    public void BallBouncesOffWallsAndLeavesAPaddleAtTheAngleOfWhereItMet()
    {
        StartMatch();
        // Serve is called with 0 and then 0.6 as its second argument. The first, at speed 5, must
        // leave at about 5°. The second, at speed 12, must leave at about 35° with its speed of 12
        // kept.
        Serve(scene.Paddle1, 0, 5);
        Do("wait 0.5");
        Vector3 centre = BallBody.velocity;
        Assert.Contains(Printed(), l => l.StartsWith("sound: Paddle"));
        Serve(scene.Paddle1, 0.6f, 12);
        Do("wait 0.5");
        Vector3 edge = BallBody.velocity;
        Assert.True(centre.x > 0 && edge.x > 0);
        Assert.Equal(5, Math.Atan2(centre.y, centre.x) * 180 / Math.PI, 0);
        Assert.Equal(35, Math.Atan2(edge.y, edge.x) * 180 / Math.PI, 0);
        Assert.Equal(12, edge.magnitude, 1);

        scene.Ball.transform.position = new Vector3(0, 4);
        // From (0, 4) and moving up, the ball reaches the top wall within 0.3 s, makes one of the
        // two wall sounds and turns downward.
        BallBody.velocity = new Vector3(5, 5);
        Do("wait 0.3");
        Assert.Contains(Printed(), l => l == "sound: Ball1" || l == "sound: Ball2");
        Assert.True(BallBody.velocity.y < 0);
    }

    [Fact]
    public void BallPastAPaddleScoresForTheOtherAndIsServedAgain()
    {
        StartMatch();
        scene.Ball.transform.position = new Vector3(-7, -2);
        // Moving left at 12 units/s, the ball covers 3.6 units in 0.3 s and passes x = -7, so
        // player 2 scores. It is then served again within 0.5 to 2 units of the origin at about 5
        // units/s along x.
        BallBody.velocity = new Vector3(-12, 0);
        Do("wait 0.3");
        Assert.Contains("ScorePlayer2: 1", Printed());
        Assert.InRange(scene.Ball.transform.position.magnitude, 0.5f, 2);
        Assert.InRange(Math.Abs(BallBody.velocity.x), 4.9f, 5.1f);
    }

    [Fact]
    public void TimerEndGivesTheSetThenCountsDownToTheNext()
    {
        StartMatch();
        Printed();
        // Guarding with both paddles for 61 s outlasts the 60 s timer with no points, so the set
        // ends in a tie.
        Guard(61, scene.Paddle1, scene.Paddle2);
        string[] lines = Printed();
        Assert.Contains("Winner: Tie!", lines);
        Assert.Contains("TimeEnd: Time's up!", lines);
        Assert.Contains("CurrentSet: 2", lines);
        // The next set's countdown does not start straight away; it has begun within the 3 s that
        // follow.
        Assert.DoesNotContain("CountDown: 3", lines);
        Do("wait 3");
        lines = Printed();
        Assert.Contains("CountDown: 3", lines);
    }

    [Fact]
    public void TiebreakAfterASetEachHasNoTimerNoPowerUpsNoDartsAndEndsAtThePoint()
    {
        StartMatch();
        // The guarded paddle's side wins the set, which gives the players one set each after the
        // second Guard and so leads to a tiebreak.
        Guard(61, scene.Paddle1);
        Assert.Contains("Winner: Player 1 wins the Set!", Printed());
        Do("wait 5.3");
        Assert.Contains("ScorePlayer1: 0", Printed());
        Guard(61, scene.Paddle2);
        Assert.Contains("Winner: Player 2 wins the Set!", Printed());
        Do("wait 5.3");
        string look = Look();
        Assert.Contains("Tiebreak \"Tiebreak\"", look);
        Assert.DoesNotContain("Timer", look);
        Assert.DoesNotContain("CurrentSet", look);
        Assert.DoesNotContain("NumProj", look);
        Assert.False(scene.PowerUps.gameObject.activeSelf);
        // Darts are turned off in the tiebreak, so pressing the shot key makes no shot sound.
        Do("press LeftControl", "wait 1");
        Assert.DoesNotContain("sound: DartShoot", Printed());
        scene.Ball.transform.position = new Vector3(-7, -2);
        BallBody.velocity = new Vector3(-12, 0);
        // The first goal decides the tiebreak: the ball past player 1's side makes player 2 the
        // winner of the game.
        Do("wait 0.3");
        Assert.Contains("WinnerGame: PLAYER 2 WINS!", Printed());
    }

    [Fact]
    public void MatchEndShowsTheWinnerInTheEndMenuWhoseRestartStartsANewMatch()
    {
        StartMatch();
        // 130 s is enough for player 1 to win two 60 s sets and the break between them, which ends
        // the match.
        Guard(130, scene.Paddle1);
        string[] lines = Printed();
        Assert.Contains("WinnerGame: PLAYER 1 WINS!", lines);
        Assert.Contains("sound stopped: BkgSets", lines);
        Assert.Contains("sound: StartEndMenu", lines);
        Do("click Restart", "wait 3.2");
        lines = Printed();
        Assert.Contains("CurrentSet: 1", lines);
        Assert.Contains("CountDown: GO", lines);
        Assert.Contains("Timer: 60", lines);
        Assert.True(scene.Ball.gameObject.activeSelf);
    }

    [Fact]
    public void ATieCountsForBothPlayersSoATieThenAWonSetEndsTheMatch()
    {
        StartMatch();
        // 66.2 s covers a tied set and the wait before the next one, so each player has one set.
        // Player 1 then wins the next set and reaches two, which ends the match with no tiebreak
        // and no warning lines.
        Guard(66.2f, scene.Paddle1, scene.Paddle2);
        Guard(61, scene.Paddle1);
        string[] lines = Printed();
        Assert.Contains("Winner: Tie!", lines);
        Assert.Contains("WinnerGame: PLAYER 1 WINS!", lines);
        Assert.DoesNotContain("Tiebreak: Tiebreak", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("warning"));
    }

    [Fact]
    public void PauseStopsTimeAndMusicAndResumesAfterARealTimeCountDown()
    {
        // Before a match starts, P neither pauses nor starts the music.
        Do("press P", "wait 0.5");
        Assert.DoesNotContain("sound: BkgSets", Printed());
        StartMatch();
        Do("wait 2", "press Escape");
        Vector3 ball = scene.Ball.transform.position;
        float time = Time.time;
        string[] lines = Printed();
        Assert.Contains("sound stopped: BkgSets", lines);
        Assert.Contains("Resume: Resume", lines);
        Do("wait 2");
        // While the game is paused, the ball stays exactly where it was.
        Assert.Equal(ball, scene.Ball.transform.position);
        Do("press P", "wait 3");
        // Three seconds into the resume countdown the ball still has not moved; the countdown runs
        // on real time while game time stays stopped.
        Assert.Equal(ball, scene.Ball.transform.position);
        Do("wait 0.2");
        lines = Printed();
        Assert.Equal(new[] { "3", "2", "1", "GO" }, lines.Where(l => l.StartsWith("CountDown: ")).Select(l => l.Substring(11)));
        Assert.Contains("sound: BkgSets", lines);
        Assert.NotEqual(ball, scene.Ball.transform.position);
        // Across the 5.2 s of pause and countdown, game time moved only 0.1 to 0.5 s, which is the
        // part after GO.
        Assert.InRange(Time.time - time, 0.1f, 0.5f);
    }

    [Fact]
    public void MenusRestartTheMatchGoBackToTheStartMenuAndQuit()
    {
        StartMatch();
        // A restart from the pause menu, followed by 3.2 s for its countdown, must begin a fresh
        // set with the timer at 60.
        Do("wait 5", "press P", "click Restart", "wait 3.2");
        string[] lines = Printed();
        Assert.Contains("CountDown: GO", lines);
        Assert.Contains("Timer: 60", lines);
        Do("press P", "click MainMenu", "wait 1");
        string look = Look();
        Assert.Contains("Play \"Play\"", look);
        Assert.DoesNotContain("Ball at", look);
        Do("click Play", "wait 3.2");
        Assert.Contains("Timer: 60", Printed());
        Do("press Escape", "click Quit");
        Assert.Contains("quit", Printed());
        // The quit is both printed and recorded on Host.
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void SoundOffSilencesEverySoundAndSwitchesTheOptionColoursInAllMenus()
    {
        Do("click SoundOFFStartMenu");
        Printed();
        foreach (string menu in new[] { "StartMenu", "PauseMenu", "EndMenu" })
        {
            // Choosing an option in the start menu colours the option in all three menus: the
            // chosen one black and the other orange.
            Assert.Equal(Color.black.ToString(), scene.Texts["SoundOFF" + menu].color.ToString());
            Assert.Equal(Scene.Orange.ToString(), scene.Texts["SoundON" + menu].color.ToString());
        }
        StartMatch();
        Do("wait 3", "press P");
        Assert.DoesNotContain(Printed(), l => l.StartsWith("sound"));
        // Choosing sound on in the pause menu brings the music back after the resume countdown and
        // swaps the colours in the end menu.
        Do("click SoundONPauseMenu", "press P", "wait 3.2");
        Assert.Contains("sound: BkgSets", Printed());
        Assert.Equal(Color.black.ToString(), scene.Texts["SoundONEndMenu"].color.ToString());
        Assert.Equal(Scene.Orange.ToString(), scene.Texts["SoundOFFEndMenu"].color.ToString());
    }

    [Fact]
    public void HoveredOptionTurnsUnderlinedWithASoundAndBackWhenLeft()
    {
        Printed();
        Do("hover Quit");
        Assert.Contains("sound: CursorON", Printed());
        // Hovering underlines the option and plays a sound; leaving it removes only the underline,
        // so its line ends straight after "bold".
        Assert.Contains("Quit \"Quit\" #FFFFFF bold underline", Look());
        Do("leave Quit");
        Assert.Contains("Quit \"Quit\" #FFFFFF bold\n", Look() + "\n");
        Do("click Nowhere");
        // Clicking a name that is not shown prints a message.
        Assert.Contains("nothing named Nowhere is shown", Printed());
    }
}
