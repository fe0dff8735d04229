/*
 * Builds a level with Level1 and reaches pieces with Piece, both from BuildTests, then runs it and
 * checks the result through the text Screenshot and components. Start joins pieces to each other
 * and to the world, frees them to move in the XY plane, and has the camera follow the vehicle.
 * Pressing Start again puts the pieces back, replaces the vehicle and freezes everything. Further
 * cases cover breaking joints, rope lines, the finish trigger, level navigation, the skip count
 * and Constructions.createColliders.
 */
using UnityEngine;
using Xunit;
using static BuildTests;

// Running the level, joints, camera follow, ropes, finish, next and skip, the
// in-game menus, and Constructions.createColliders.
public class RunTests
{
    /// <summary>
    /// A prop from (0, -3) up to (0, 0), then two rails from (0, 0) to (2, 0) and from (2, 0) to
    /// (4, 0). The pieces share ends at (0, 0) and (2, 0).
    /// </summary>
    static readonly string[] Bridge = { "click Prop", "drag 0 -3 0 0", "click Rail", "drag 0 0 2 0", "drag 2 0 4 0" };

    [Fact]
    public void StartJoinsAndFreesTheBridgeAndStopPutsItBack()
    {
        var player = Level1(Bridge);
        player.Screenshot();
        GameObject firstVehicle = Player.Find<Vehicle>().gameObject;
        player.Do("click Start");
        string screen = player.Screenshot();
        // The prop's lower end joins the world and its top joins the first rail, and the rails
        // join each other. The second rail's end at (4, 0) touches nothing, so it has no join.
        // Each bracketed number is shown beside its join.
        Assert.Contains("piece 0: Prop (0, -3)-(0, 0), begin joined to the world (50), end joined to piece 1 (200)\n"
            + "piece 1: Rail (0, 0)-(2, 0), begin joined to piece 0 (200), end joined to piece 2 (100)\n"
            + "piece 2: Rail (2, 0)-(4, 0), begin joined to piece 1 (100)\n"
            + "vehicle Vehicle0: (-6, 1), Front wheel drives, Back wheel runs free, engine plays\n", screen);
        Assert.Contains(", following\n", screen);
        // While running, the prop loses its BoxCollider, while a rail keeps its box and has no
        // sphere colliders.
        Assert.Null(Piece(0).GetComponent<BoxCollider>());
        Assert.NotNull(Piece(1).GetComponent<BoxCollider>());
        Assert.Empty(Piece(1).GetComponents<SphereCollider>());
        // These constraints keep a body in the XY plane and let it rotate only about Z.
        var plane = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        Assert.Equal(plane, Piece(2).rigidbody.constraints);
        Assert.Equal(plane, GameObject.Find("Plane").rigidbody.constraints);

        // A piece and the vehicle are pushed first, so the second Start must put the pieces back
        // at their built ends, bring in a new vehicle at (-6, 1) and drop all joints.
        player.Do("push 2 0 -0.2", "push vehicle 2 0", "click Start");
        screen = player.Screenshot();
        Assert.Contains("piece 0: Prop (0, -3)-(0, 0)\npiece 1: Rail (0, 0)-(2, 0)\npiece 2: Rail (2, 0)-(4, 0)\n"
            + "vehicle Vehicle0: (-6, 1), Front wheel brakes, Back wheel brakes, engine silent\n", screen);
        Assert.DoesNotContain("following", screen);
        Assert.NotSame(firstVehicle, Player.Find<Vehicle>().gameObject);
        Assert.Empty(Piece(1).GetComponents<HingeJoint>());
        Assert.NotNull(Piece(0).GetComponent<BoxCollider>());
        Assert.Equal(RigidbodyConstraints.FreezeAll, Piece(2).rigidbody.constraints);
        Assert.Equal(RigidbodyConstraints.FreezeAll, GameObject.Find("Plane").rigidbody.constraints);
    }

    [Fact]
    public void SharedEndsGoToTheStrongestNeighbour()
    {
        // A rail to (0,0), a rail on from there, then a prop up to the same point.
        var player = Level1("drag -3 0 0 0", "drag 0 0 2 0", "click Prop", "drag 0 -3 0 0", "click Start");
        // Three pieces meet at (0, 0). Both rails join the prop there, with 200, not each other.
        // Piece 1's far end at (2, 0) touches nothing.
        Assert.Contains("piece 0: Rail (-3, 0)-(0, 0), begin joined to the world (50), end joined to piece 2 (200)\n"
            + "piece 1: Rail (0, 0)-(2, 0), begin joined to piece 2 (200)\n"
            + "piece 2: Prop (0, -3)-(0, 0), begin joined to the world (50), end joined to piece 0 (200)\n", player.Screenshot());
    }

    [Fact]
    public void JointsWhoseAnchorsDriftApartBreak()
    {
        var player = Level1(Bridge);
        player.Do("click Start");
        player.Screenshot();
        // Lifting piece 2 by 1 pulls its begin away from piece 1's end. That join breaks, and a
        // break sound is heard for each side.
        player.Do("push 2 0 1");
        string screen = player.Screenshot();
        Assert.Contains("piece 1: Rail (0, 0)-(2, 0), begin joined to piece 0 (200)\npiece 2: Rail (2, 1)-(4, 1)\n", screen);
        Assert.Contains("sounds: break, break\n", screen);
        // The break sounds are gone from the list after 0.1 seconds.
        player.Do("wait 0.1");
        Assert.Contains("sounds: \n", player.Screenshot());
    }

    [Fact]
    public void CameraFollowsTheVehicleOnlyWhileRunning()
    {
        var player = Level1("click Start", "push vehicle -1 0", "wait 2");
        // While running, the camera tracks the vehicle pushed left from (-6, 1).
        Assert.Contains("camera: (-4, 1.5) zoom 1, following\n", player.Screenshot());
        player.Do("click Start", "push vehicle 3 0", "wait 1");
        // Once stopped, the push moves the vehicle but the camera keeps its place and loses
        // "following".
        Assert.Contains("camera: (-4, 1.5) zoom 1\n", player.Screenshot());
    }

    [Fact]
    public void RopeLineRunsThroughItsEndsAndMiddle()
    {
        var player = Level1("click Rope", "drag -3 0 -3 -3");
        // The screenshot gives the first, middle and last of the 21 points. The middle point (-3,
        // -1.5) lies halfway between the ends.
        Assert.Contains("piece 0: Rope (-3, 0)-(-3, -3), line of 21 points (-3, 0) (-3, -1.5) (-3, -3)\n", player.Screenshot());

        player.Do("push 0 1 0");
        // Pushing piece 0 by 1 along x moves the ends and the whole line with it.
        Assert.Contains("piece 0: Rope (-2, 0)-(-2, -3), line of 21 points (-2, 0) (-2, -1.5) (-2, -3)\n", player.Screenshot());

        // Started, the rope's middle is held within half the rope of each end.
        player.Do("click Start");
        ConfigurableJoint[] ties = Piece(0).transform.Find("Middle").GetComponents<ConfigurableJoint>();
        Assert.Equal(2, ties.Length);
        // For the 3-long rope, each tie limits x and y to 1.5.
        Assert.All(ties, tie => Assert.Equal((ConfigurableJointMotion.Limited, ConfigurableJointMotion.Limited, 1.5f), (tie.xMotion, tie.yMotion, tie.linearLimit.limit)));
    }

    [Fact]
    public void WheelInTheFinishCompletesTheLevel()
    {
        var player = Level1("click Start", "touch Finish Back wheel");
        // A back wheel in the finish brakes both wheels and silences the engine at once.
        Assert.Contains("Front wheel brakes, Back wheel brakes, engine silent\n", player.Screenshot());
        player.Do("wait 2");
        string screen = player.Screenshot();
        Assert.Contains("in view: Level complete\n", screen);
        // Two seconds later the complete panel shows and progress 1 is saved.
        Assert.Contains("Levels=1", screen);
    }

    [Fact]
    public void OtherVehiclePartsInTheFinishOnlyBrake()
    {
        var player = Level1("click Start", "touch Finish Torso");
        // The torso in the finish leaves the drive on. A front wheel brakes the vehicle, but
        // neither completes the level or saves progress.
        Assert.Contains("Front wheel drives", player.Screenshot());
        player.Do("touch Finish Front wheel", "wait 2");
        string screen = player.Screenshot();
        Assert.Contains("Front wheel brakes, Back wheel brakes, engine silent\n", screen);
        Assert.Contains("in view: Level interface\n", screen);
        Assert.DoesNotContain("Levels=", screen);
    }

    [Fact]
    public void NextRestartAndMenusInGame()
    {
        var player = Level1("click Menu");
        Assert.Contains("in view: In-game menu\n", player.Screenshot());
        player.Do("click Resume");
        Assert.Contains("in view: Level interface\n", player.Screenshot());
        player.Do("drag -3 0 0 0", "click Menu", "click Restart");
        string screen = player.Screenshot();
        // Restart reloads Level1 without the rail built before it.
        Assert.Contains("== Level1\nin view: Level interface\n", screen);
        Assert.DoesNotContain("piece 0", screen);
        player.Do("touch Finish Back wheel", "wait 2", "click Next button");
        Assert.Contains("== Level2\n", player.Screenshot());
        // After Skip, a direct nextLevel call and a short wait, Level3 is loaded.
        player.Do("click Skip");
        Player.Find<Level>().nextLevel();
        player.Do("wait 0.1");
        Assert.Contains("== Level3\n", player.Screenshot());
        player.Do("click Menu", "click Main menu");
        Assert.Contains("== Main menu\n", player.Screenshot());
    }

    [Fact]
    public void SkipSpendsOnlyOnUnpassedLevelsWhileAnyAreLeft()
    {
        var player = Level1("click Skip");
        string screen = player.Screenshot();
        Assert.Contains("== Level2\n", screen);
        // Skipping the unpassed Level 1 takes one skip, leaving 4 in both the pref and the label.
        // The second case shows the count at 5 when no skip is spent.
        Assert.Contains("Skip=4", screen);
        Assert.Contains("Skips \"4\"", screen);

        player = Level1("touch Finish Back wheel", "wait 2", "click Next button", "click Menu", "click Main menu",
            "click Play", "click Level 1", "click Vehicle 0", "click Skip");
        screen = player.Screenshot();
        Assert.Contains("== Level2\n", screen);
        // Level 1 is already passed here, so Skip moves on without spending.
        Assert.Contains("Skips \"5\"", screen);

        player = Level1();
        // With no skips left, Skip stays in Level1.
        Player.Find<GlobalVars>().levelsSkip = 0;
        player.Do("click Skip");
        Assert.Contains("== Level1\n", player.Screenshot());
    }

    [Fact]
    public void CreateCollidersBoxesRailsWithOneHingeOnce()
    {
        var player = Level1("drag -3 0 0 0", "drag 0 0 1 0", "click Start");
        // Destroy only takes effect at the end of the frame, so the short wait lets both boxes go
        // before createColliders runs.
        Object.Destroy(Piece(0).GetComponent<BoxCollider>());
        Object.Destroy(Piece(1).GetComponent<BoxCollider>());
        player.Do("wait 0.1");
        Constructions constructions = Player.Find<Constructions>();
        constructions.createColliders();
        // The second call must not add a second box.
        constructions.createColliders();
        Assert.Empty(Piece(0).GetComponents<BoxCollider>());
        // Piece 0 joins the world and piece 1 and gets no box. Piece 1, joined only to piece 0,
        // gets one unit box with the rail material.
        BoxCollider box = Assert.Single(Piece(1).GetComponents<BoxCollider>());
        Assert.True(box.size == Vector3.one);
        Assert.Equal("Rail material", box.material.name);
    }
}
