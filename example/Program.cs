/*
 * Entry point: picks a start scene and a script from the arguments or standard input, boots the
 * game with Boot.Start, then plays the script, writing to standard output.
 */
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "SceneInitialization";
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--script" && i + 1 < args.Length)
            {
                script = args[++i];
            }
            else if (args[i] == "--file" && i + 1 < args.Length)
            {
                script = File.ReadAllText(args[++i]);
            }
            else
            {
                scene = args[i];
            }
        }
        // Standard input is read only when neither --script nor --file gave a script; empty or
        // blank input falls back to waiting 30s.
        if (script == null && Console.IsInputRedirected)
        {
            script = Console.In.ReadToEnd();
        }
        if (string.IsNullOrWhiteSpace(script))
        {
            script = "wait 30s";
        }

        Boot.Start(scene);
        new ScriptPlayer(Console.Out).Play(script);
        return 0;
    }
}
