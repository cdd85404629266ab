// Host program: plays the part of the Unity player: starts the content server and the main scene, runs frames in real time, takes commands from stdin.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        HostOptions options;
        try
        {
            options = HostOptions.Parse(args);
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.Error.WriteLine(e.Message);
            return 2;
        }
        using var host = Host.Start(options);
        host.FrameSleepMs = 33;

        // Lines are read on a background thread; null marks the end of input.
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.Add(null);
        }) { IsBackground = true };
        reader.Start();

        // Commands run on this thread between frames; "wait" runs frames itself.
        while (!host.Ended)
        {
            if (lines.TryTake(out string line))
            {
                if (line == null)
                {
                    break;
                }
                string output = host.Execute(line);
                if (output.Length > 0)
                {
                    Console.WriteLine(output);
                }
            }
            else
            {
                host.Frame();
            }
        }
        return 0;
    }
}
