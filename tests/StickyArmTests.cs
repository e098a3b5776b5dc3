/*
 * Each test builds its own Scene, drives it with Run (keys held for a number of ticks), Contact
 * and Publish, and then checks fist states, positions, the springs on the body and the fists'
 * constraints. HookFistR and HookFistL set up the most involved starting point, with both fists
 * held on the wall by springs. Time.time and the held keys are static, and only the Scene
 * constructor resets them, so two scenes played side by side would corrupt each other's timing and
 * key edges.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the start's scene as the program does: keys held for ticks, contacts and messages.
/// One class, so the tests run one at a time: the engine's time and keys are shared.
/// </summary>
public class StickyArmTests
{
    private static StickyArm Arm(GameObject fist)
    {
        return fist.GetComponent<StickyArm>();
    }

    private static ArmState State(GameObject fist)
    {
        return Arm(fist).controller.armFSM.state;
    }

    /// <summary>
    /// Checks x and y to within 0.01 and ignores z.
    /// </summary>
    private static void AssertAt(float x, float y, GameObject gameObject)
    {
        Assert.Equal(x, gameObject.transform.position.x, 0.01f);
        Assert.Equal(y, gameObject.transform.position.y, 0.01f);
    }

    /// <summary>
    /// Past the first 0.5 s, FistR spun 40 degrees and fired: it sticks at (60, 50.35).
    /// </summary>
    private static Scene HookFistR()
    {
        Scene scene = new Scene();
        // At 0.02 s a tick, these 30 idle ticks bring Time.time to 0.6 s.
        scene.Run(30);
        // The release falls on the first tick of the next Run, which holds no keys.
        scene.Run(10, KeyCode.X);
        // The fist crosses x = 60 while in flight, and Run then sends the wall contact.
        scene.Run(60);
        Assert.Equal(ArmState.ATTACHED, State(scene.fistR));
        return scene;
    }

    /// <summary>
    /// Adds FistL on the wall at (60, 0): it spins half a turn to point right, then fires.
    /// </summary>
    private static void HookFistL(Scene scene)
    {
        scene.Run(45, KeyCode.Z);
        scene.Run(60);
        Assert.Equal(ArmState.ATTACHED, State(scene.fistL));
    }

    [Fact]
    public void AHeldKeySpinsTheFistAroundTheBodyAtItsIdleRadius()
    {
        Scene scene = new Scene();
        scene.Run(10, KeyCode.X);

        // Expected spin angle in radians: 10 ticks of SpinningSpeed degrees per second over 0.02 s
        // each. FistR starts idle at (3, 0) around the body at the origin, so it should sit on the
        // circle of radius 3.
        double angle = 10 * Arm(scene.fistR).SpinningSpeed * Time.fixedDeltaTime * Math.PI / 180;
        Assert.Equal(ArmState.SPINNING, State(scene.fistR));
        AssertAt((float)(3 * Math.Cos(angle)), (float)(3 * Math.Sin(angle)), scene.fistR);
        // Z was never held, so FistL stays at its idle point.
        AssertAt(-3, 0, scene.fistL);
    }

    [Fact]
    public void AReleaseFiresTheFistOutToFullReachAndItComesBack()
    {
        Scene scene = new Scene();
        // The Scene constructor turned FistL half a turn, and the test expects that rotation back
        // at the end.
        Quaternion startRotation = scene.fistL.transform.rotation;
        scene.Run(30);
        scene.Run(10, KeyCode.Z);
        // Direction from the body at the origin to the spun fist, taken before the release.
        Vector2 ray = ((Vector2)scene.fistL.transform.position).normalized;

        scene.Run(1);
        Assert.Equal(ArmState.EXTENDING, State(scene.fistL));
        // One tick after the release, the fist is expected 6 units out along that direction.
        AssertAt(ray.x * 6, ray.y * 6, scene.fistL);

        int ticks = 0;
        // The cap of 100 ticks makes a fist that never stops extending fail the next assert
        // instead of looping forever.
        while (State(scene.fistL) == ArmState.EXTENDING && ticks++ < 100)
        {
            scene.Run(1);
        }
        Assert.Equal(ArmState.UNEXTENDING, State(scene.fistL));
        float reach = scene.fistL.transform.position.magnitude;
        // The reach may pass MaxExtensionDistance by up to 3 units.
        Assert.InRange(reach, Arm(scene.fistL).MaxExtensionDistance, Arm(scene.fistL).MaxExtensionDistance + 3);
        AssertAt(ray.x * reach, ray.y * reach, scene.fistL);

        scene.Run(30);
        Assert.Equal(ArmState.IDLE, State(scene.fistL));
        AssertAt(-3, 0, scene.fistL);
        // A spin about the z axis leaves x and y of the quaternion at zero, so z and w are enough.
        Assert.Equal(startRotation.z, scene.fistL.transform.rotation.z, 0.0001f);
        Assert.Equal(startRotation.w, scene.fistL.transform.rotation.w, 0.0001f);
    }

    [Fact]
    public void AFistFiredIntoTheWallHooksOnASpringAndMovesWithTheWall()
    {
        Scene scene = HookFistR();

        // Assert.Single checks that there is exactly one spring and returns it.
        SpringJoint2D joint = Assert.Single(scene.body.GetComponents<SpringJoint2D>());
        Assert.Same(scene.fistR.GetComponent<Rigidbody2D>(), joint.connectedBody);
        Assert.Equal(RigidbodyConstraints2D.FreezePosition, scene.fistR.GetComponent<Rigidbody2D>().constraints);
        AssertAt(60, 50.35f, scene.fistR);

        // The wall moves by (5, 2), and the hooked fist is expected to follow by the same offset:
        // (60, 50.35) becomes (65, 52.35).
        scene.wall.transform.position = new Vector3(65, 2, 0);
        scene.Run(1);
        Assert.Equal(ArmState.ATTACHED, State(scene.fistR));
        AssertAt(65, 52.35f, scene.fistR);
    }

    [Fact]
    public void AKeyPressDetachesOnlyItsOwnFistWhichFliesBack()
    {
        Scene scene = HookFistR();
        HookFistL(scene);
        Assert.Equal(2, scene.body.GetComponents<SpringJoint2D>().Length);

        scene.Run(1, KeyCode.Z);
        Assert.Equal(ArmState.UNEXTENDING, State(scene.fistL));
        // The spring that remains must be FistR's.
        SpringJoint2D left = Assert.Single(scene.body.GetComponents<SpringJoint2D>());
        Assert.Same(scene.fistR.GetComponent<Rigidbody2D>(), left.connectedBody);
        // After one tick of the flight back, FistL is 6 units short of the wall at x = 60.
        AssertAt(54, 0, scene.fistL);

        scene.Run(20);
        Assert.Equal(ArmState.IDLE, State(scene.fistL));
        AssertAt(-3, 0, scene.fistL);
        Assert.Equal(ArmState.ATTACHED, State(scene.fistR));
    }

    [Fact]
    public void ResetToCheckpointMovesThePlayerFreesBothFistsAndPausesTheKeys()
    {
        Scene scene = HookFistR();
        HookFistL(scene);

        // Publish ends the frame, so the destroyed springs are gone at once. The body lands on the
        // checkpoint at (10, 5), and each fist at its idle offset of ±3 from it.
        scene.Publish(MESSAGE_TYPE.RESET_PLAYER_TO_CHECKPOINT);
        AssertAt(10, 5, scene.body);
        Assert.Equal(ArmState.IDLE, State(scene.fistL));
        Assert.Equal(ArmState.IDLE, State(scene.fistR));
        AssertAt(7, 5, scene.fistL);
        AssertAt(13, 5, scene.fistR);
        Assert.Empty(scene.body.GetComponents<SpringJoint2D>());

        // X is ignored for 100 ticks (2 s) after the reset. On the 101st tick the X that is still
        // held starts the spin without a fresh press.
        scene.Run(100, KeyCode.X);
        Assert.Equal(ArmState.IDLE, State(scene.fistR));
        AssertAt(13, 5, scene.fistR);
        scene.Run(1, KeyCode.X);
        Assert.Equal(ArmState.SPINNING, State(scene.fistR));
    }

    /// <summary>
    /// The flight back from the wall takes 13 ticks; the key held on spins the fist again, and
    /// the release cancels within 0.5 s (25 ticks) of the detach and fires after it.
    /// </summary>
    [Theory]
    [InlineData(16, ArmState.IDLE)]
    [InlineData(30, ArmState.EXTENDING)]
    public void AReleaseCancelsOnlyWithinHalfASecondOfTheFlightBack(int ticksHeld, ArmState afterRelease)
    {
        Scene scene = HookFistR();
        // The release arrives on tick 17 or 31 after the detach, that is 0.34 s or 0.62 s, on
        // either side of the 0.5 s limit.
        scene.Run(ticksHeld, KeyCode.X);
        Assert.Equal(ArmState.SPINNING, State(scene.fistR));

        scene.Run(1);
        Assert.Equal(afterRelease, State(scene.fistR));
    }

    [Fact]
    public void OnlyAnExtendingFistHooksAndOnlyOntoAWall()
    {
        Scene scene = new Scene();
        // With the wall untagged, the fist passes through it without hooking.
        scene.wall.tag = "Untagged";
        scene.Run(30);
        scene.Run(10, KeyCode.X);
        scene.Run(45);
        Assert.Equal(ArmState.UNEXTENDING, State(scene.fistR));
        Assert.True(scene.fistR.transform.position.x > 60);

        scene.wall.tag = "wall";
        // A contact sent by hand to a returning fist does not hook it.
        scene.Contact(scene.fistR, scene.wall, scene.fistR.transform.position);
        Assert.Equal(ArmState.UNEXTENDING, State(scene.fistR));

        scene.Run(30, KeyCode.X);
        Assert.Equal(ArmState.SPINNING, State(scene.fistR));
        // A spinning fist does not hook either.
        scene.Contact(scene.fistR, scene.wall, scene.fistR.transform.position);
        Assert.Equal(ArmState.SPINNING, State(scene.fistR));
        Assert.Empty(scene.body.GetComponents<SpringJoint2D>());
    }

    [Fact]
    public void AMessageReachesOnlyTheSubscribersOfItsType()
    {
        Scene scene = new Scene();
        // With the only subscriber moved to PLAYER_DIE, the reset reaches nobody, so the body and
        // FistR stay where they began.
        scene.messages.GetComponent<MessageManager>().subscribers[0].msgTypes = new[] { MESSAGE_TYPE.PLAYER_DIE };

        scene.Publish(MESSAGE_TYPE.RESET_PLAYER_TO_CHECKPOINT);
        AssertAt(0, 0, scene.body);
        AssertAt(3, 0, scene.fistR);
    }
}
