/*
 * Loads the overworld and checks the energy bar, its sockets and crystals, and the fail messages,
 * driving it with debug keys and the Bar inventory calls. Further tests walk the player to caches,
 * the workbench and the pylon, and check counters printed to the log, the power level and object
 * positions after a number of runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class EnergyTests
{
    /// <summary>
    /// Socket i is the i-th child of the EnergyBar object.
    /// </summary>
    static Socket SocketAt(int i) => Find("EnergyBar").transform.GetChild(i).GetComponent<Socket>();
    static string Fail => Find("FailText").GetComponent<TMPro.TextMeshProUGUI>().text;

    [Fact]
    public void DebugKeysInstallPowerAndRemove()
    {
        Load("Overworld");
        // Sockets start uninstalled, with their objects inactive.
        Assert.False(SocketAt(0).gameObject.activeSelf);
        Press(KeyCode.I, KeyCode.I, KeyCode.K, KeyCode.K, KeyCode.M, KeyCode.M);
        Assert.True(SocketAt(1).gameObject.activeSelf && SocketAt(1).active && SocketAt(1).powered);
        Assert.Equal(2, Bar.powerLevel);
        Bar.SetDrainage(0.4f);
        // The drainage shows as the fill of socket 1's Drainage image.
        Assert.Equal(0.4f, SocketAt(1).transform.Find("Drainage").GetComponent<Image>().fillAmount);
        Run(300);
        Color crystal = SocketAt(0).transform.Find("Crystal").GetComponent<Image>().color;
        Assert.True(crystal.a >= 1 && crystal.r <= 0);  // faded in, then tinted powered
        Press(KeyCode.N);
        Assert.Equal(1, Bar.powerLevel);
        Assert.False(SocketAt(1).powered);
        Press(KeyCode.J);
        Assert.False(SocketAt(1).active);
        Press(KeyCode.U);
        Assert.False(SocketAt(1).gameObject.activeSelf);
        // Removing socket 1 after its power and crystal leaves power at 1.
        Assert.Equal(1, Bar.powerLevel);
    }

    [Fact]
    public void FadesPlayOneAtATimeInQueueOrder()
    {
        Load("Overworld");
        Press(KeyCode.I, KeyCode.K, KeyCode.M);
        // After Run(60) the crystal of socket 0 is only partly faded in.
        Run(60);
        Color c = SocketAt(0).transform.Find("Crystal").GetComponent<Image>().color;
        Assert.True(c.a > 0.5f && c.a < 1);
        Assert.Equal(1, c.r);  // the power tint waits for the fade-in
    }

    [Fact]
    public void UninstallingASocketClampsCrystalsAndPower()
    {
        Load("Overworld");
        Power(3);
        Press(KeyCode.U);
        Assert.Equal(2, Bar.powerLevel);
        Assert.False(Bar.AddPower());
        Assert.False(Bar.InstallCrystal());
        Press(KeyCode.I);
        Assert.True(Bar.InstallCrystal());
        Assert.True(Bar.AddPower());
        Assert.False(Bar.AddPower());
    }

    [Fact]
    public void PowerStaysWithinInstalledCrystalsAndAboveZero()
    {
        Load("Overworld");
        // N at zero power and M without any crystal both leave power at 0.
        Press(KeyCode.N, KeyCode.I, KeyCode.M);
        Assert.Equal(0, Bar.powerLevel);
        Assert.False(Bar.RemovePower());
        Assert.False(Bar.HasPower());
    }

    [Fact]
    public void InventoryFormsReportFailures()
    {
        Load("Overworld");
        Engine.Load("Overworld");
        // This scrap is the one later handed back by InstallSocketFromInventory and removed once.
        Bar.AddInventoryScrap();  // a pickup before the bar's Start is kept
        Run(1);
        Bar.InstallCrystalFromInventory();
        Run(2);
        Assert.Equal("You don't have any crystals in your inventory.", Fail);
        Bar.AddInventoryCrystalVoid();
        Bar.InstallCrystalFromInventory();  // no empty socket: the crystal is handed back
        Assert.True(Printed("CollectibleCrystals/Counter: x1"));
        // Exactly one crystal is in the inventory after it was handed back.
        Assert.True(Bar.RemoveInventoryCrystal());
        Assert.False(Bar.RemoveInventoryCrystal());
        Press(KeyCode.I, KeyCode.I, KeyCode.I, KeyCode.I, KeyCode.I, KeyCode.I);
        Bar.InstallSocketFromInventory();  // all six installed: the scrap is handed back
        Assert.True(Bar.RemoveInventoryScrap());
        Bar.UninstallCrystalVoid();
        Run(1100);  // each fading message shows for 5 s
        // Each failure was printed with the FailText prefix.
        string[] fails = { "any crystals in your inventory.", "any empty sockets to install a crystal.", "any crystals to uninstall." };
        Assert.All(fails, f => Assert.True(Printed("FailText: You don't have " + f)));
        Assert.True(Printed("FailText: You already have the max sockets installed."));
    }

    // Walks into the workbench from its left and picks a choice.
    static void UseWorkbench(KeyCode choice)
    {
        WalkFrom(new Vector3(4, 0, 7), KeyCode.D, () => Mover.closeInteractable != null);
        Run(1);
        Next(2);
        Press(choice);
        Run(2);
    }

    [Fact]
    public void WorkbenchTurnsCacheScrapAndCrystalsIntoPower()
    {
        Load("Overworld");
        UseWorkbench(KeyCode.Alpha1);
        Assert.Equal("You don't have enough metal scrap.", Fail);
        // Collecting the three caches gives one scrap and two crystals, as the cache test shows.
        WalkFrom(Vector3.zero, KeyCode.D, () => PersistentData.Instance.cachesCollected == 3);
        UseWorkbench(KeyCode.Alpha1);
        // The first option spends the only scrap and the second one of the two crystals;
        // afterwards a single M press powers the bar to 1.
        Assert.True(Printed("CollectibleScrap/Counter: x0"));
        UseWorkbench(KeyCode.Alpha2);
        Assert.True(Printed("CollectibleCrystals/Counter: x1"));
        Press(KeyCode.M);
        Assert.Equal(1, Bar.powerLevel);
    }

    [Fact]
    public void CachesCreditScrapOrCrystalsRiseAndGo()
    {
        Load("Overworld");
        WalkUntil(KeyCode.D, () => PersistentData.Instance.cachesCollected == 3);
        Assert.Equal(3, PersistentData.Instance.cachesCollected);
        // Three caches give one scrap and two crystals; only one scrap can be removed afterwards.
        Assert.True(Printed("CollectibleScrap/Counter: x1"));
        Assert.True(Printed("CollectibleCrystals/Counter: x2"));
        Assert.True(Printed("You picked up a scrap") && Printed("You picked up a crystal"));
        Assert.True(Printed("sound: Flourish"));
        Assert.True(Bar.RemoveInventoryScrap() && !Bar.RemoveInventoryScrap());
        Run(250);
        // A collected cache rises above 5 within Run(250) and is gone by Run(500), while the
        // collected count stays 3.
        Assert.True(Find("Cache0").transform.position.y > 5);
        Run(250);
        Assert.Null(Find("Cache0"));
        Assert.Equal(3, PersistentData.Instance.cachesCollected);
    }

    [Fact]
    public void EachCacheGroupHasExactlyOneScrap()
    {
        for (int i = 0; i < 5; i++)
        {
            Load("Overworld");
            // Checked on five separate loads.
            Assert.Single(Find("Caches").transform.children(), c => c.GetComponent<Cache>().IsScrap);
        }
    }

    [Fact]
    public void PylonNeedsACrystalThenRefillsPower()
    {
        Load("Overworld");
        GameObject pylon = Find("Pylon");
        // Walking with S from this point stops once the pylon is in reach.
        WalkFrom(new Vector3(8, 0, -3), KeyCode.S, () => Mover.ClosePowerPylon != null);
        Run(2);
        Assert.Equal("Press [E] to power pylon with a crystal.", Display);
        Press(KeyCode.E);
        // Without a crystal the pylon fails and stays unpowered.
        Assert.Equal("You don't have any crystals.", Fail);
        Assert.False(pylon.GetComponent<Pylon>().isPowered);

        // A socket and a crystal are installed and two more crystals put into the inventory before
        // E is pressed again.
        Press(KeyCode.I, KeyCode.K);
        Bar.AddInventoryCrystal();
        Bar.AddInventoryCrystal();
        Press(KeyCode.E);
        Assert.True(pylon.GetComponent<Pylon>().isPowered);
        Assert.True(Printed("sound: PylonBootUp") && Printed("sound: PylonHum"));
        Transform crystal = pylon.transform.GetChild(0);
        // The pylon's crystal child sits 17 above the pylon, checked to three decimal places.
        Assert.Equal(17, crystal.position.y - pylon.transform.position.y, 3);
        Run(260);
        // After Run(260) the spin lies between 1790 and 1810, and the bar holds power 1.
        Assert.InRange(crystal.GetComponent<Spin>().spin, 1790, 1810);
        Assert.Equal(1, Bar.powerLevel);

        Press(KeyCode.E);  // a powered pylon takes no second crystal
        // Only one of the two inventory crystals was used, so exactly one is left.
        Assert.True(Bar.RemoveInventoryCrystal());
        Assert.False(Bar.RemoveInventoryCrystal());
    }
}

/// <summary>
/// Lets a test enumerate a transform's children in index order through childCount and GetChild.
/// </summary>
static class TransformList
{
    public static System.Collections.Generic.IEnumerable<Transform> children(this Transform t) =>
        Enumerable.Range(0, t.childCount).Select(t.GetChild);
}
