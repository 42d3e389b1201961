using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Scripts keep static state, so tests run one at a time, each on a fresh scene and fresh saved data.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    // A closed port: without a listener of the test's own the game's servers do not answer.
    protected const string Nowhere = "http://127.0.0.1:9/";
    protected readonly StringWriter output = new StringWriter();
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    protected MainScene scene;
    protected Core core => scene.core;
    protected PlayMap map => core.mc_PlayMap;

    protected GameTest()
    {
        Console.SetOut(output);
        Console.SetError(output);
        Load();
    }

    /// <summary>Starts the game and runs its first frame, or restarts it with the saved data kept.</summary>
    protected void Load(string promoUrl = Nowhere, string serverUrl = Nowhere, bool firstFrame = true)
    {
        StaticUserData.score = 0;
        output.GetStringBuilder().Clear();
        scene = MainScene.Load(prefs, promoUrl, serverUrl);
        if (firstFrame) Host.Frame();
    }

    public void Dispose()
    {
        File.Delete(prefs);
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
    }

    protected string Printed => output.ToString();

    /// <summary>What each of the next frames printed.</summary>
    protected List<string> Frames(int count)
    {
        var frames = new List<string>();
        for (int i = 0; i < count; i++)
        {
            int start = output.GetStringBuilder().Length;
            Host.Frame();
            frames.Add(output.ToString().Substring(start));
        }
        return frames;
    }

    protected void Play(int song)
    {
        scene.Press("play " + song);
        Host.Run(1);
    }

    protected void Tap(NodeData tile)
    {
        var (x, bottom, top) = scene.OnScreen(tile);
        MainScene.Tap(x, (Math.Max(bottom, 0) + Math.Min(top, Screen.height)) / 2);
    }

    /// <summary>A tap on the background, below the first tiles.</summary>
    protected void Miss() => MainScene.Tap(60, 40);

    /// <summary>Plays as a player would, tapping each tile as it comes down, until done or time runs out.</summary>
    protected bool PlayUntil(Func<bool> done, float seconds = 60)
    {
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            if (done()) return true;
            NodeData next = map.listNodesInWork.FirstOrDefault(t => !t.isUse);
            if (next != null && scene.OnScreen(next).bottom < 400) Tap(next);
            else Host.Frame();
        }
        return done();
    }

    /// <summary>A local HTTP server with the given files, keeping the paths asked for.</summary>
    protected sealed class Listener : IDisposable
    {
        readonly HttpListener http = new HttpListener();
        public readonly string url;
        public readonly List<string> requests = new List<string>();

        public Listener(Dictionary<string, byte[]> files)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            http.Prefixes.Add(url);
            http.Start();
            Task.Run(() =>
            {
                while (http.IsListening)
                {
                    HttpListenerContext c;
                    try { c = http.GetContext(); } catch (Exception) { return; }
                    lock (requests) requests.Add(c.Request.Url.PathAndQuery);
                    bool found = files.TryGetValue(c.Request.Url.AbsolutePath, out byte[] body);
                    c.Response.StatusCode = found ? 200 : 404;
                    if (found) c.Response.OutputStream.Write(body);
                    c.Response.Close();
                }
            });
        }

        public void Dispose() => http.Stop();
    }
}
