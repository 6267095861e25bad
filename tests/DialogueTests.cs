/*
 * Drives scenes through the static Play helpers and checks what the dialogue display shows, what
 * was printed and what PersistentData keeps. The tests cover the talk prompt and line-by-line
 * dialogue, numbered choices, messages queued on the TextHandler with their extra flags, and
 * drop-offs that hand out packages which other stops receive.
 */
using UnityEngine;
using Xunit;
using static Play;

public class DialogueTests
{
    /// <summary>
    /// Looked up on every access, so it follows whichever scene was loaded last.
    /// </summary>
    static TextHandler Handler => Find("DisplayText").GetComponent<TextHandler>();

    /// <summary>
    /// The walking key follows the sign of fromX, and walking stops once the interaction prompt has
    /// been printed; Run(2) then lets the display settle before a test reads it.
    /// </summary>
    static void TalkTo(float fromX)
    {
        WalkFrom(new Vector3(fromX, 0, 0), fromX < 0 ? KeyCode.A : KeyCode.D, () => Printed("Press [E] to interact."));
        Run(2);
    }

    [Fact]
    public void LinesShowOneAtATimeAndLeavingCancels()
    {
        Load("Overworld");
        TalkTo(-9);
        Assert.Equal("Press [E] to interact.", Display);
        Next();
        Assert.Equal("The tunnel lies to the west.<br>[E]", Display);
        Assert.True(Printed("sound: Droid"));
        // With no key pressed for Run(100), the line stays, so lines only advance on input.
        Run(100);
        Assert.Equal("The tunnel lies to the west.<br>[E]", Display);
        Next();
        Assert.Equal("Mind the rocks.<br>[E]", Display);
        Next();
        Assert.Equal("", Display);

        Run(25, KeyCode.S);  // out of reach and back
        // Clearing the log here means the final Printed check only sees output from the second
        // approach onward.
        Engine.Printed.Clear();
        Run(25, KeyCode.W);
        Assert.Equal("Press [E] to interact.", Display);
        Next();
        // Starting the dialogue and then walking away must empty the display, and the second line
        // must never print even after Run(300).
        Run(25, KeyCode.S);
        Run(2);
        Assert.Equal("", Display);
        Run(300);
        Assert.False(Printed("Mind the rocks."));
    }

    [Theory]
    [InlineData(KeyCode.Alpha1, true, false)]
    [InlineData(KeyCode.Alpha2, false, true)]
    public void ChoiceKeysRunTheirEventsInListOrder(KeyCode key, bool generous, bool keepsCrystal)
    {
        // The assertion after Alpha3 shows the second argument presets the generous flag to the
        // opposite of the expected result, so the chosen option has to change it.
        Load("Overworld", !generous);
        // One crystal in the inventory gives the first option something to hand over; the final
        // assertion removes it only when the second option kept it.
        Bar.AddInventoryCrystal();
        TalkTo(-2);
        Next(3);
        Assert.Equal("Spare me a crystal?<br>1: Here you go.<br>2: Sorry, no.<br>", Display);
        // Alpha3 is not an offered option, so the flag must still hold its preset value.
        Press(KeyCode.Alpha3);
        Assert.Equal(!generous, PersistentData.Instance.generous);
        Press(key);
        Run(1);
        Assert.Equal("", Display);
        Assert.Equal(generous, PersistentData.Instance.generous);
        Assert.Equal(keepsCrystal, Bar.RemoveInventoryCrystal());
    }

    [Fact]
    public void EngineerPromptsOnlyWhileFunctioning()
    {
        Load("Overworld");
        // With the engineer not functioning, no prompt appears after Run(5), yet Next still opens
        // its dialogue.
        Find("Engineer").GetComponent<NPCEngineer>().isFunctioning = false;
        WalkFrom(new Vector3(-2, 0, 0), KeyCode.A, () => Mover.CloseNPCEngineer != null);
        Run(5);
        Assert.Equal("", Display);
        Next();
        Assert.Equal("Hey, droid. Name's Jerry.<br>[E]", Display);
    }

    [Fact]
    public void StrongMessageCutsAWaitingOneShort()
    {
        Load("Overworld");
        Handler.QueueMessage("waiting");
        Run(2);
        // The extra arguments false, true make this message replace the one still waiting, within
        // Run(2).
        Handler.QueueMessage("urgent", false, true);
        Run(2);
        Assert.Equal("urgent", Display);
    }

    [Fact]
    public void PlainMessageEndsOnEOnlyAfterItsWait()
    {
        Load("Overworld");
        Handler.QueueMessage("plain");
        Run(10);
        // This early E press is ignored, and even after Run(300) the message stays until Next ends
        // it.
        Press(KeyCode.E);
        Run(300);
        Assert.Equal("plain", Display);
        Next();
        Assert.Equal("", Display);
    }

    [Fact]
    public void FadingMessageFadesAndEndsByItself()
    {
        Load("Overworld");
        // The true flag makes the message fade: partway transparent after Run(225), gone 30 runs
        // later with no key pressed.
        Handler.QueueMessage("fading", true);
        Run(225);
        float alpha = Find("DisplayText").GetComponent<TMPro.TextMeshProUGUI>().color.a;
        Assert.InRange(alpha, 0.1f, 0.9f);
        Run(30);
        Assert.Equal("", Display);
    }

    // Places the player left of a stop, walks in and returns the stop's drop-off.
    static GameObject WalkIntoStop(char letter)
    {
        Transform stop = Find("Stop " + letter).transform;
        WalkFrom(stop.position + new Vector3(-4, 0, 0), KeyCode.D, () => Mover.closeDropOff != null);
        Run(2);
        // The stop's drop-off is taken to be its first child.
        return stop.GetChild(0).gameObject;
    }

    [Fact]
    public void DropOffHandsOutAPackageThatItsStopReceives()
    {
        Load("Overworld 2");
        var inventory = Find("Player").GetComponent<DeliveryInventory>();
        GameObject drop = WalkIntoStop('A');
        Assert.Equal("Press [E] to interact.", Display);
        Next();
        Assert.Equal("You have 1 packages to deliver.<br>[E]", Display);
        Next();
        Assert.StartsWith("1: accept delivery to ", Display);
        // The prefix "1: accept delivery to " is 22 characters long, so index 22 is the
        // destination letter.
        char letter = Display[22];
        // The package is counted for its letter as soon as the offer is shown, before Alpha1
        // accepts it.
        Assert.Equal(1, inventory.Deliveries[letter]);
        Press(KeyCode.Alpha1);
        Run(1);
        Assert.Equal("Do not inspect the contents.<br>[E]", Display);
        Run(100);
        float raised = drop.transform.position.y;
        // After accepting, the drop-off has risen above 3; once the player walks away it sinks by
        // 1.8, checked to one decimal place.
        Assert.True(raised > 3);
        WalkUntil(KeyCode.A, () => Mover.closeDropOff == null);
        Run(60);
        Assert.Equal(raised - 1.8f, drop.transform.position.y, 1);

        // Walking into the destination stop and pressing Next delivers the package, counted in
        // PersistentData.
        WalkIntoStop(letter);
        Next();
        Assert.Equal("1 delivery to " + letter + " received.<br>[E]", Display);
        Assert.Equal(1, PersistentData.Instance.packagesDelivered);
    }

    [Fact]
    public void ManyDeliveriesArePluralAndOtherLettersStay()
    {
        Load("Overworld 2");
        var inventory = Find("Player").GetComponent<DeliveryInventory>();
        // B holds two packages and C one before arriving at B, so only B's count is cleared and
        // credited as two.
        inventory.Deliveries['B'] = 2;
        inventory.Deliveries['C'] = 1;
        WalkIntoStop('B');
        Next();
        Assert.Equal("2 deliveries to B received.<br>[E]", Display);
        Assert.Equal(2, PersistentData.Instance.packagesDelivered);
        // Next(3) reaches B's own offer, which adds one package for the letter shown, B or C.
        Next(3);
        char handed = Display[22];  // the stop's own new package may be for B or C
        Assert.Equal(handed == 'B' ? 1 : 0, inventory.Deliveries['B']);
        Assert.Equal(handed == 'C' ? 2 : 1, inventory.Deliveries['C']);
    }

    [Fact]
    public void GenerousChoiceIsKeptIntoTheNextScene()
    {
        Load("Overworld");
        TalkTo(-2);
        Next(3);
        Press(KeyCode.Alpha1);
        // Walking left continues until the scene changes to Overworld 2.
        WalkUntil(KeyCode.A, () => Engine.SceneName == "Overworld 2", 800);
        Run(1);
        // After the generous choice carried over, three M presses reach power 2, while a fresh
        // load of the same scene stops at 1 after two presses.
        Press(KeyCode.M, KeyCode.M, KeyCode.M);
        Assert.Equal(2, Bar.powerLevel);

        Load("Overworld 2");
        Press(KeyCode.M, KeyCode.M);
        Assert.Equal(1, Bar.powerLevel);
    }
}
