/*
 * Drives scenes to their endings and checks what they leave behind: the sabotage and terminal
 * routes that set the run data, the cutscene scenes that return to Overworld, the results board,
 * the brightness fade-in, UI scaling, trigger areas, and the Beautify demo's debug keys. Three
 * helpers read the main camera's SceneChange, the current brightness and the board's text.
 * RunUntil steps one frame at a time through Play.Run, so each frame is checked for printed
 * exceptions.
 */
using System.Linq;
using Beautify.Universal;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class SceneTests
{
    static SceneChange Change => Camera.main.GetComponent<SceneChange>();
    static float Brightness => BeautifySettings.settings.brightness;
    static string Board => Find("Results Board").GetComponent<TextMesh>().text;

    static void RunUntil(System.Func<bool> done, int most)
    {
        // Stops early once done is true, or after most frames. Callers assert afterwards to tell a
        // timeout from success.
        for (int i = 0; i < most && !done(); i++) Run(1);
    }

    [Fact]
    public void FourSabotagesFadeOutIntoTheChaosEnding()
    {
        Load("Overworld 2");
        Run(250);  // faded in to 0.93
        for (int i = 1; i <= 4; i++)
        {
            string conduit = "Conduit " + i;
            // Each pass walks left until the named conduit is the close interactable. Next(2) then
            // advances two lines, and Alpha1 picks the first choice.
            WalkUntil(KeyCode.A, () => Mover.closeInteractable == Find(conduit));
            Next(2);
            Press(KeyCode.Alpha1);
        }
        Assert.True(PersistentData.Instance.runComplete);
        Assert.False(PersistentData.Instance.normie);
        Run(150);
        // 150 frames after the fourth sabotage, brightness is down to between 0.1 and 0.2 but the
        // scene has not changed. It changes within 50 more frames.
        Assert.InRange(Brightness, 0.1f, 0.2f);
        Assert.Equal("Overworld 2", Engine.SceneName);
        Run(50);
        Assert.Equal("Overworld 3", Engine.SceneName);
    }

    [Fact]
    public void SabotagesPastTheFourthLoadNothingMore()
    {
        Load("Overworld 2");
        for (int i = 0; i < 3; i++) Change.Sabotoge();
        Run(250);
        Assert.Equal("Overworld 2", Engine.SceneName);
        Change.Sabotoge();
        Change.Sabotoge();
        Run(250);
        // Load clears Printed after the scene loads, so the single "scene:" line comes from the
        // sabotages. The fifth call must not add a second one.
        Assert.Single(Engine.Printed, l => l.StartsWith("scene:"));
    }

    [Fact]
    public void TunnelRouteLeavesTheRunIncomplete()
    {
        Load("Overworld");
        // Starts at x -17 and walks left for at most 300 frames until Overworld 2 loads.
        WalkFrom(new Vector3(-17, 0, 0), KeyCode.A, () => Engine.SceneName == "Overworld 2", 300);
        Assert.Equal("Overworld 2", Engine.SceneName);
        Assert.False(PersistentData.Instance.runComplete);
    }

    [Fact]
    public void TerminalRouteTakesTheOtherEnding()
    {
        Load("Overworld 2");
        // Walks down until any interactable is close, then takes the first choice after two lines.
        // This sets both normie and runComplete.
        WalkUntil(KeyCode.S, () => Mover.closeInteractable != null);
        Next(2);
        Press(KeyCode.Alpha1);
        Assert.True(PersistentData.Instance.normie && PersistentData.Instance.runComplete);
        RunUntil(() => Engine.SceneName == "Overworld 4", 300);
        Assert.Equal("Overworld 4", Engine.SceneName);
    }

    [Theory]
    [InlineData(true, "You got the master of knowledge ending.")]
    [InlineData(false, "You got the chaos ending.")]
    public void BoardShowsACompletedRunThenResetsTheCounters(bool normie, string ending)
    {
        Load("Overworld", true);
        PersistentData d = PersistentData.Instance;
        d.setRunComplete(true);
        d.setCachesCollected(5);
        d.setPackagesDelivered(3);
        d.setNormie(normie);
        // Engine.Load is used rather than Play.Load, because Play.Load would reset the values just
        // set.
        Engine.Load("Overworld");
        Run(1);
        Assert.Contains("5 of 32 caches collected.", Board);
        Assert.Contains("You were generous to Jerry.", Board);
        Assert.Contains("You delivered 3 packages for the humans.", Board);
        Assert.Contains(ending, Board);
        Assert.False(d.runComplete);
        Assert.Equal(0, d.cachesCollected + d.packagesDelivered);
        Assert.True(d.generous);
        // Showing the board clears runComplete, caches and packages, but keeps generous and
        // normie.
        Assert.Equal(normie, d.normie);
    }

    [Fact]
    public void NoBoardWithoutACompletedRun()
    {
        Load("Overworld");
        Assert.Equal("", Board);
    }

    [Fact]
    public void ChaosEndingRumblesDropsRisesAndReturns()
    {
        Load("Overworld 3");
        var perlin = Find("Cutscene Camera").GetComponent<CinemachineBasicMultiChannelPerlin>();
        Material level = Find("Skyscraper").GetComponent<Renderer>().materials[0];
        Run(500);
        Assert.True(Printed("Rumble"));
        Assert.Equal(16, perlin.m_AmplitudeGain);
        Run(160);
        Assert.True(Printed("Pop Off!!!") && Printed("sound: RockCrack"));
        Run(100);
        // These numbers are only thresholds that the scene's objects and material must pass after
        // 760 frames.
        Assert.True(Find("Human Energy").transform.position.y <= 4388);
        Assert.True(level.GetFloat("Vector1_fb1e1e30b52c4a61b33480efc9078129") > 4800);
        Assert.True(Find("Look Point").transform.position.y > 10);
        RunUntil(() => Engine.SceneName == "Overworld", 1000);
        // One more frame after the scene switch lets the board's text be filled before it is read.
        Run(1);
        Assert.True(Printed("sound: RockBang") && Printed("Complete!"));
        Assert.Contains("You got the chaos ending.", Board);
    }

    [Fact]
    public void OtherEndingAscendsAndReturns()
    {
        Load("Overworld 4");
        Transform model = Find("Droid Model").transform;
        Run(90);
        Assert.Equal(0, model.position.y, 3);
        Assert.True(Brightness > 0.9f);
        Run(260);
        // 30 × (1 − 3/8) is 18.75. Both sides are rounded to whole units, so the model must round
        // to the same value.
        Assert.Equal(30 * (1 - 3f / 8), model.position.y, 0);
        RunUntil(() => Engine.SceneName == "Overworld", 200);
        Run(1);
        Assert.True(Printed("Complete!"));
        Assert.Contains("END RESULTS", Board);
    }

    [Fact]
    public void LevelFadesIn()
    {
        Load("Overworld");
        Run(20);
        Assert.Equal(0, Brightness);
        // The override is on at frame 20 while the value is 0. By 320 frames it settles between
        // 0.93 and 0.94.
        Assert.True(BeautifySettings.settings.brightness.overrideState);
        Run(100);
        Assert.InRange(Brightness, 0.3f, 0.6f);
        Run(200);
        Assert.InRange(Brightness, 0.93f, 0.94f);
    }

    [Fact]
    public void UiScaleFollowsTheScreen()
    {
        Load("Overworld");
        var scaler = Find("UI").GetComponent<CanvasScaler>();
        Assert.Equal(960, scaler.referenceResolution.x);
        Screen.currentResolution = new Resolution { width = 1280, height = 720 };
        Run(1);
        // The reference resolution is half the screen: 1920 gives 960, and after one frame at 1280
        // × 720 it becomes 640 × 360.
        Assert.Equal(640, scaler.referenceResolution.x);
        Assert.Equal(360, scaler.referenceResolution.y);
    }

    [Fact]
    public void AreasPlayTheTunnelOnceAndChangeTheNpcState()
    {
        Load("Overworld 2");
        Vector3 rock = Find("Drifting Rock").transform.position;
        Run(100, KeyCode.D);
        Run(100, KeyCode.A);
        // Walking right and back again must play TunnelHit only once and move the rock 12 units,
        // to one decimal place.
        Assert.Single(Engine.Printed, l => l == "sound: TunnelHit");
        Assert.Equal(12, (Find("Drifting Rock").transform.position - rock).magnitude, 1);
        WalkUntil(KeyCode.S, () => Find("Waving") != null, 150);
        Assert.Null(Find("Waiting"));
        Assert.NotNull(Find("Waving"));
    }

    [Fact]
    public void AreasIgnoreAnythingButThePlayer()
    {
        Load("Overworld 2");
        var crate = new GameObject("Crate");
        crate.transform.position = new Vector3(12, 0, 0);
        crate.AddComponent<BoxCollider>();
        crate.AddComponent<Rigidbody>();
        Run(5);
        // A crate with a collider and a rigidbody is dropped in, and the test checks that it plays
        // no TunnelHit.
        Assert.False(Printed("sound: TunnelHit"));
    }

    [Fact]
    public void BeautifyDemoKeysRollAndSwing()
    {
        Load("Beautify Demo");
        BeautifyVolume s = BeautifySettings.settings;
        Text label = Find("Beautify").GetComponent<Text>();
        Assert.Equal("Beautify ON", label.text);
        Press(KeyCode.T);
        Assert.Equal("Beautify OFF", label.text);
        Press(KeyCode.Mouse0);
        Assert.Equal("Beautify ON", label.text);
        Press(KeyCode.J, KeyCode.B, KeyCode.C, KeyCode.N);
        Assert.Equal(0.1f, s.bloomIntensity.value, 3);
        Assert.True(Printed("the screen blinks"));
        Assert.True(s.compareMode.value && s.nightVision.value && s.nightVision.overrideState);
        Press(KeyCode.Alpha1);
        // Alpha1 and Alpha2 set brightness to 0.1 and 0.5, and Alpha3 turns its override off.
        Assert.Equal(0.1f, (float)s.brightness);
        Press(KeyCode.Alpha2);
        Assert.Equal(0.5f, (float)s.brightness);
        Press(KeyCode.Alpha3);
        Assert.False(s.brightness.overrideState);

        Transform cam = Camera.main.transform;
        Vector3 before = cam.up;
        Run(50);
        // Over 50 frames the camera's up vector turns by 10 degrees, to within one degree.
        Assert.Equal(10, Vector3.Angle(before, cam.up), 1);
        Transform sphere = Find("Sphere").transform;
        float most = 0;
        for (int i = 0; i < 600; i++)
        {
            Run(1);
            most = Mathf.Max(most, sphere.position.z);
        }
        Assert.True(most > 8);
        Assert.True(sphere.position.z < most);
        // Over 600 frames the sphere must pass z 8 and come back from its peak while keeping its
        // height at 0.5.
        Assert.Equal(0.5f, sphere.position.y, 2);
    }

    [Fact]
    public void SpherePastEightIsPushedBack()
    {
        Load("Beautify Demo");
        Transform sphere = Find("Sphere").transform;
        sphere.position = new Vector3(0, 0.5f, 9);
        Run(30);
        Assert.True(sphere.position.z < 9);
        // A sphere placed at z 9 must move back below 9 and still be moving toward -z after 30
        // frames.
        Assert.True(Find("Sphere").GetComponent<Rigidbody>().velocity.z < 0);
    }
}
