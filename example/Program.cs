// The host: builds a scene, then reads "FRAMES [KEY ...] [mx=V] [my=V]" lines and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // Register runs first so every scene builder is already in Engine.Scenes when Load is
        // asked for the first scene.
        Scenes.Register();
        Engine.Load(args.Length > 0 ? args[0] : "Overworld");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Text after # is dropped, so "30 d mx=1.5 # caches" gives the words 30, d and mx=1.5;
            // a blank line gives none and is skipped.
            string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (!int.TryParse(words[0], out int frames))
            {
                Console.WriteLine("usage: FRAMES [KEY ...] [mx=V] [my=V]");
                continue;
            }
            var keys = new List<KeyCode>();
            float mx = 0, my = 0;
            for (int i = 1; i < words.Length; i++)
            {
                string w = words[i];
                // Parsed in the invariant culture so 0.5 reads the same on any locale; a value
                // that is not a number makes float.Parse throw and ends the program.
                if (w.StartsWith("mx=")) mx = float.Parse(w.Substring(3), CultureInfo.InvariantCulture);
                else if (w.StartsWith("my=")) my = float.Parse(w.Substring(3), CultureInfo.InvariantCulture);
                else if (Enum.TryParse(w, true, out KeyCode key)) keys.Add(key);
                else Console.WriteLine("unknown key: " + w);
            }
            Run(frames, keys, mx, my);
            Console.WriteLine(Status());
        }
    }

    // Runs the frames with the keys held, pressed on the first and released after the last.
    public static void Run(int frames, IEnumerable<KeyCode> keys = null, float mx = 0, float my = 0)
    {
        Input.Hold(keys ?? new KeyCode[0], mx, my);
        for (int i = 0; i < frames; i++) Engine.Step();
        Input.Hold(new KeyCode[0]);
    }

    public static string Status()
    {
        // Each later part is added only when its object is found, so the cutscene scenes print
        // just time, scene and camera.
        string s = $"t={Time.realtimeSinceStartup:F2} scene={Engine.SceneName}";
        GameObject player = GameObject.Find("Player");
        if (player) s += " player=" + player.transform.position;
        GameObject bar = GameObject.Find("EnergyBar");
        // Throws if an EnergyBar object has no SocketController; PlayRig always adds one.
        if (bar) s += " power=" + bar.GetComponent<SocketController>().powerLevel;
        if (Camera.main) s += " camera=" + Camera.main.transform.position;
        return s;
    }
}
