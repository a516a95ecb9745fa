using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test's match: the example's scene, its screen, and the player's commands.
/// </summary>
public abstract class Play
{
    protected readonly Scene scene = Scene.Build();
    protected readonly StringWriter screen = new StringWriter();

    protected Play()
    {
        Host.Screen = screen;
        Host.Frame();
    }

    protected Rigidbody BallBody => scene.Ball.GetComponent<Rigidbody>();

    /// <summary>
    /// Runs the example's commands, as typed on its standard input.
    /// </summary>
    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    /// <summary>
    /// What was printed since the last call.
    /// </summary>
    protected string[] Printed()
    {
        string[] lines = screen.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
        screen.GetStringBuilder().Clear();
        return lines;
    }

    protected string Look()
    {
        Printed();
        Do("look");
        return string.Join("\n", Printed());
    }

    /// <summary>
    /// Clicks Play and waits for the first set to start.
    /// </summary>
    protected void StartMatch()
    {
        Do("click Play", "wait 3.2");
    }

    /// <summary>
    /// Puts the ball one unit before the paddle's face, at a height from its centre, flying at it.
    /// </summary>
    protected void Serve(Paddle paddle, float offset, float speed)
    {
        float side = paddle.PlayerLeft ? 1 : -1;
        scene.Ball.transform.position = paddle.transform.position + new Vector3(side, offset);
        BallBody.velocity = new Vector3(-side * speed, 0);
    }

    /// <summary>
    /// Takes the ball out of play, below the field, for a frame and on.
    /// </summary>
    protected void Park()
    {
        scene.Ball.transform.position = new Vector3(0, -10);
        BallBody.velocity = Vector3.zero;
        Host.Frame();
    }

    /// <summary>
    /// The paddle hits the ball with its face, then the totem is put on the ball's way; gives the
    /// ball's velocity before it met the totem.
    /// </summary>
    protected Vector3 Take(string name, Paddle by)
    {
        Totem totem = scene.Totems[name];
        if (!totem.GetComponent<MeshRenderer>().enabled)
        {
            totem.Enable();
        }
        Serve(by, 0, 12);
        Do("wait 0.1");
        Vector3 velocity = BallBody.velocity;
        totem.transform.position = scene.Ball.transform.position + velocity.normalized * 0.7f;
        for (int i = 0; i < 30 && totem.GetComponent<MeshRenderer>().enabled; i++)
        {
            Host.Frame();
        }
        return velocity;
    }

    /// <summary>
    /// The totems out in the field.
    /// </summary>
    protected Totem[] Out() => scene.Totems.Values.Where(t => t.GetComponent<MeshRenderer>().enabled && t.gameObject.activeInHierarchy).ToArray();

    /// <summary>
    /// Runs the frames while the given paddles follow the ball, as players who never miss.
    /// </summary>
    protected void Guard(float seconds, params Paddle[] paddles)
    {
        for (int i = 0; i < seconds * 60 && !Host.HasQuit; i++)
        {
            foreach (Paddle p in paddles)
            {
                p.transform.position = new Vector3(p.transform.position.x, scene.Ball.transform.position.y);
            }
            Host.Frame();
        }
    }
}
