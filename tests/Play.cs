using System.Linq;
using Beautify.Universal;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads a scene through the host's builders and plays it with held keys.
public static class Play
{
    static Play()
    {
        Scenes.Register();
    }

    public static void Load(string scene, bool generous = false)
    {
        PersistentData d = PersistentData.Instance;
        d.setRunComplete(false);
        d.setCachesCollected(0);
        d.setGenerous(generous);
        d.setPackagesDelivered(0);
        d.setNormie(false);
        BeautifySettings.settings = new BeautifyVolume();
        Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
        Engine.Load(scene);
        Engine.Printed.Clear();
        Program.Run(1);
    }

    public static void Run(int frames, params KeyCode[] keys)
    {
        Program.Run(frames, keys);
        Assert.DoesNotContain(Engine.Printed, l => l.StartsWith("exception:"));
    }

    public static void Press(params KeyCode[] keys)
    {
        foreach (KeyCode k in keys) Program.Run(1, new[] { k });
    }

    // Presses E, then lets the next line show.
    public static void Next(int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Press(KeyCode.E);
            Run(1);
        }
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static SocketController Bar => Find("EnergyBar").GetComponent<SocketController>();
    public static Vector3 Player => Find("Player").transform.position;
    public static CharControlMovement Mover => Find("Player").GetComponent<CharControlMovement>();
    public static bool Printed(string text) => Engine.Printed.Any(l => l.Contains(text));
    public static string Display => Find("DisplayText").GetComponent<TMPro.TextMeshProUGUI>().text;

    // Installs sockets and crystals with the debug keys and powers them.
    public static void Power(int units)
    {
        for (int i = 0; i < units; i++) Press(KeyCode.I, KeyCode.K, KeyCode.M);
    }

    // Walks until the condition holds, a frame at a time, at most the given frames.
    public static void WalkUntil(KeyCode key, System.Func<bool> done, int most = 400)
    {
        Input.Hold(new[] { key });
        for (int i = 0; i < most && !done(); i++) Engine.Step();
        Run(0);
    }

    // Places the player, lets a frame pass (leaving any trigger it was in), then walks as above.
    public static void WalkFrom(Vector3 at, KeyCode key, System.Func<bool> done, int most = 400)
    {
        Find("Player").transform.position = at;
        Run(1);
        WalkUntil(key, done, most);
    }
}
