using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : Play
{
    [Fact]
    public void PlayShowsTwoPhrasesCountsDownAndServesTheBall()
    {
        StartMatch();
        string[] lines = Printed();
        string[] phrases = lines.Where(l => l.StartsWith("PhrasePlayer")).Select(l => l.Substring(15)).ToArray();
        Assert.Equal(2, phrases.Length);
        Assert.NotEqual(phrases[0], phrases[1]);
        Assert.Equal(new[] { "3", "2", "1", "GO" }, lines.Where(l => l.StartsWith("CountDown: ")).Select(l => l.Substring(11)));
        Assert.Contains("Timer: 60", lines);
        Assert.Contains("ScorePlayer1: 0", lines);
        Assert.Contains("sound: BkgSets", lines);
        Assert.True(scene.Ball.gameObject.activeSelf);
        Assert.InRange(Math.Abs(scene.Ball.transform.position.x), 0.01f, 1);
        Assert.Contains("Ball at", Look());
        var t0 = DateTime.Now;
        Do("wait 60");
        Assert.Fail((DateTime.Now - t0).ToString());
    }
}
