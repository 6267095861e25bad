/*
 * Plays scenes through the Play helpers and checks the player's movement: camera-relative walking,
 * jumps, grounding against colliders, the power-fed rocket jump, glide and clawshot, the orbit
 * camera rig, and a rigidbody player. Each test loads a scene, holds keys for a set number of
 * frames, then reads the player's position, the energy bar's powerLevel, mover flags or cursor
 * state. The tests share one engine and its global state, which is why Play turns off parallel
 * test runs.
 */
using UnityEngine;
using Xunit;
using static Play;

public class MovementTests
{
    [Fact]
    public void WalksRelativeToTheCameraTurnsJumpsAndTogglesTheCursor()
    {
        Load("Overworld");
        Run(30, KeyCode.D);
        Assert.True(Player.x > 3 && System.Math.Abs(Player.z) < 0.01f);
        // Program.Run is called directly here to pass the extra arguments, so unlike Play.Run it
        // does not check the printed lines for exceptions.
        Program.Run(20, null, 4.5f);  // the camera turns 90 degrees right
        Run(30, KeyCode.W);
        Assert.True(Player.x > 6.5f && System.Math.Abs(Player.z) < 0.01f);
        Assert.True(Find("Player").transform.forward.x > 0.9f);

        Run(1, KeyCode.Space);
        Run(10);
        Assert.True(Player.y > 0.5f);
        Run(60);
        // The third argument compares to three decimal places, so the player must be back on the
        // floor within 0.0005.
        Assert.Equal(0, Player.y, 3);
        Assert.True(Find("Player").GetComponent<CharacterController>().isGrounded);

        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Run(1, KeyCode.Escape);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Run(1, KeyCode.Escape);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void ControllerLandsOnATopAndIsStoppedSideways()
    {
        Load("Overworld");
        var wall = new GameObject("Wall");
        wall.transform.position = new Vector3(0, 2, -3);
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
        Run(40, KeyCode.S);
        // The wall is 1 deep and centred at z -3, so its near face is at -2.5. The range allows a
        // gap of 0.5 to 0.65 between that face and the player's centre.
        Assert.InRange(Player.z, -2, -1.85f);  // stopped at the wall's face less the radius
        var controller = Find("Player").GetComponent<CharacterController>();
        // Pushing one unit down from the floor must leave y at 0 and set isGrounded. Moving up one
        // unit must then clear it.
        controller.Move(new Vector3(0, -1, 0));
        Assert.True(controller.isGrounded);
        Assert.Equal(0, Player.y, 3);
        controller.Move(new Vector3(0, 1, 0));
        Assert.False(controller.isGrounded);
    }

    [Fact]
    public void RocketJumpCostsAUnitAndGlideCapsTheFall()
    {
        Load("Overworld");
        Power(2);
        Run(1, KeyCode.Mouse0);
        // One frame of Mouse0 spends a unit at once: 2 becomes 1.
        Assert.Equal(1, Bar.powerLevel);
        Run(65);
        Assert.True(Player.y > 12);
        float top = Player.y;
        Run(20, KeyCode.Mouse0);
        // The drop over 20 held frames must be at least 0.5 and at most 20 × 3 × 0.02 + 0.3 = 1.5.
        // The bar still reads 1 below, so a glide this short has not used up a whole unit.
        Assert.InRange(top - Player.y, 0.5f, 20 * 3 * 0.02f + 0.3f);
        Assert.True(Find("Player").GetComponent<Animator>().GetBool("IsGliding"));
        Assert.Equal(1, Bar.powerLevel);
    }

    [Fact]
    public void GlideDrainsAUnitPerPeriodAndLandingChargesThePartOne()
    {
        Load("Overworld");
        // Three units: the rocket jump takes one and the 75-frame glide another, leaving 1.
        // Landing then takes the partly used unit, leaving 0.
        Power(3);
        Run(1, KeyCode.Mouse0);
        Run(61);
        Run(75, KeyCode.Mouse0);  // 1.5 s of gliding: one whole unit
        Assert.Equal(1, Bar.powerLevel);
        Run(200);
        Assert.Equal(0, Player.y, 3);
        Assert.Equal(0, Bar.powerLevel);
    }

    [Fact]
    public void NoGlideWithoutPower()
    {
        Load("Overworld");
        Run(1, KeyCode.Space);
        Run(25);
        float y = Player.y;
        Run(5, KeyCode.Mouse0);
        // With no power, Mouse0 must not cap the fall: the drop over 5 frames has to exceed 5 × 3
        // × 0.02 = 0.3.
        Assert.True(y - Player.y > 5 * 3 * 0.02f);
    }

    [Fact]
    public void ShortHopsOntoTheLowLedgeOnlyWhileWalking()
    {
        Load("Overworld");
        // The first walk stops at z 2.6, and the 20 idle frames show that no hop has happened yet.
        // The next 40 frames of W must leave the player standing at height 0.5 between z 4 and 8.
        WalkUntil(KeyCode.W, () => Player.z > 2.6f);
        Run(20);
        Assert.Equal(0, Player.y, 3);
        Run(40, KeyCode.W);
        Assert.Equal(0.5f, Player.y, 3);
        Assert.InRange(Player.z, 4, 8);
        Run(1, KeyCode.Space);  // land on the ledge, then walk off it: the fall starts from rest
        Run(60);
        WalkUntil(KeyCode.W, () => Player.y < 0.5f);
        Run(3);
        // Three frames after walking off the 0.5 ledge the player must still be above 0.3, so it
        // has fallen less than 0.2.
        Assert.True(Player.y > 0.3f);
    }

    [Fact]
    public void OrbitCameraTurnsTiltsAndClosesIn()
    {
        Load("Overworld");
        var rig = Camera.main.GetComponent<CameraRig>();
        Transform target = Find("CameraTarget").transform, center = Find("CenterPosition").transform;
        Program.Run(20, null, 4.5f);
        Vector3 offset = Camera.main.transform.position - target.position;
        // The orbit distance is 12 to two decimals. While the rig is level, the target sits at the
        // centre's height.
        Assert.Equal(12, offset.magnitude, 2);
        Assert.True(offset.x < -10);  // turned to look along +x
        Assert.Equal(center.position.y, target.position.y, 3);

        Program.Run(16, null, 0, 5);  // tilt up to -60
        Assert.Equal(-60, rig.rotationXAxis, 3);
        // At a -60 tilt the target has to be more than 6 above the centre. This value is kept so
        // the next check can show that closing in raises it further.
        float raisedFar = target.position.y - center.position.y;
        Assert.True(raisedFar > 6);
        var wall = new GameObject("Wall");  // behind the camera
        wall.transform.position = new Vector3(-3, 0, 0);
        // The wall spans x -3.5 to -2.5. The camera must come in to under 12 and stay in front of
        // the face, which is at -2.5 (checked with a 0.01 margin).
        wall.AddComponent<BoxCollider>().size = new Vector3(1, 80, 20);
        Run(2);
        Assert.True(rig.distance < 12);
        Assert.True(Camera.main.transform.position.x > -2.51f);
        Assert.True(target.position.y - center.position.y > raisedFar);
        Program.Run(30, null, 0, 5);
        // Thirty more frames of tilt stop at -89, not beyond.
        Assert.Equal(-89, rig.rotationXAxis, 3);
    }

    [Fact]
    public void ClawshotPaysReelsSwingsAndCarriesForward()
    {
        Load("Overworld 2");
        Power(2);
        Assert.Equal(2, Bar.powerLevel);
        WalkUntil(KeyCode.W, () => Mover.canClaw);
        Run(30);
        // After the 110 frames the bar reads 0. While the player reels in, the arm is hidden and
        // the LineRenderer is on. Once the swing ends, the arm shows again and the player rests at
        // height 5.5 beyond z 15.
        Run(110, KeyCode.Mouse0);  // two units at one a second
        Assert.Equal(0, Bar.powerLevel);
        Run(80);
        Assert.False(Find("Body").transform.Find("Arm").gameObject.activeSelf);
        Assert.True(Find("Player").GetComponent<LineRenderer>().enabled);
        Run(100);
        Assert.True(Player.y > 5.5f);
        Run(300);
        Assert.True(Find("Body").transform.Find("Arm").gameObject.activeSelf);
        Assert.Equal(5.5f, Player.y, 2);
        Assert.True(Player.z > 15);
        Assert.False(Mover.canClaw);
        Assert.Equal(0, Bar.powerLevel);
    }

    [Theory]
    [InlineData(10, 3, false)]   // released before a unit was paid
    [InlineData(60, 3, false)]   // one unit paid of two: refunded
    [InlineData(160, 1, true)]   // three paid: the third refunded
    public void ClawshotFailsRefundsOrRefundsTheExcess(int frames, int power, bool flies)
    {
        Load("Overworld 2");
        Power(2);
        // The extra M press before walking makes the bar read 3 in the cases that are fully
        // refunded.
        Press(KeyCode.M);
        WalkUntil(KeyCode.W, () => Mover.canClaw);
        Run(30);
        float y = Player.y;
        Run(frames, KeyCode.Mouse0);
        Run(2);
        // The bar is read two frames after release. With 160 frames, three units are paid from 3
        // and the third comes back: 3 − 3 + 1 = 1. Only that case rises more than 3 above the
        // start height.
        Assert.Equal(power, Bar.powerLevel);
        Run(150);
        Assert.Equal(flies, Player.y > y + 3);
    }

    [Fact]
    public void RigidbodyPlayerWalksAndJumpsOnlyFromTheGround()
    {
        Load("Basic Movement");
        Run(50, KeyCode.W);
        // Fifty frames of W must carry the rigidbody player past z 9.7 even with the camera
        // pitched down.
        Assert.True(Player.z > 9.7f);  // full speed, though the camera looks down
        Run(1, KeyCode.Space);
        Run(10);
        float y = Player.y;
        Assert.True(y > 0.5f);
        Run(1, KeyCode.Space);  // refused in the air
        Run(3);
        // A second Space while airborne must add under 0.4 of height over the next three frames.
        Assert.True(Player.y < y + 0.4f);
        Run(80);
        Assert.Equal(0, Player.y, 2);
        Run(20, KeyCode.D);
        Assert.True(Player.x > 3);
        Run(1, KeyCode.Escape);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }
}
