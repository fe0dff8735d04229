/*
 * Checks the build phase of level 1 end to end: each test starts a Player at the menu, feeds it
 * text actions (click a named button, drag or tap at coordinates, pinch) and reads the outcome
 * mostly from the text Screenshot, partly from scene objects. Level1 holds the menu clicks every
 * test shares. Stock counts show as texts, so each build or removal is checked by its count going
 * down or back up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Level start, build mode buttons, building by drag, removing, pan and zoom.
public class BuildTests
{
    // A new run that picks level 1 and vehicle 0, then does the actions given; the screen
    // then tells what they did.
    public static Player Level1(params string[] actions)
    {
        var player = new Player();
        player.Do("click Play", "click Level 1", "click Vehicle 0");
        player.Screenshot();
        player.Do(actions);
        return player;
    }

    public static Construction Piece(int slot) => Player.Find<Pool>().constructions[slot].GetComponent<Construction>();

    [Fact]
    public void LevelStartsWithItsStockAndTheVehicleAtRespawn()
    {
        var player = Level1();
        string screen = player.Screenshot();
        Assert.Contains("texts: Level text \"Level: 1\", Rails \"4\", Props \"2\", Ropes \"1\", Skips \"5\"\n", screen);
        Assert.Contains("vehicle Vehicle0: (-6, 1), Front wheel brakes, Back wheel brakes, engine silent\n", screen);
        Assert.Same(GameObject.Find("Torso").transform, Player.Find<SmoothFollow>().vehicle);

        player.Do("click Skip", "click Skip");
        screen = player.Screenshot();
        Assert.Contains("texts: Level text \"Level: 3\", Rails \"4\", Props \"2\", Ropes \"1\"\n", screen);
        Assert.Null(GameObject.Find("Next button"));
        Assert.Null(GameObject.Find("Skip"));
    }

    [Fact]
    public void ModeButtonsSetWhatADragDoes()
    {
        var player = Level1();
        foreach (string mode in new[] { "Prop", "Rope", "Remove", "Rail" })
        {
            player.Do("click " + mode);
            Assert.Equal(mode, Player.Find<GlobalVars>().buildType);
        }
    }

    [Fact]
    public void DragFromAnAnchorBuildsASizedTurnedPiece()
    {
        // From (-3, 0) to (0, -3) the offset is (3, -3): length √18 ≈ 4.243, so the rail's x axis
        // turns 45° clockwise to (0.7071, -0.7071), and one of the four rails is spent.
        var player = Level1("drag -3 0 0 -3");
        string screen = player.Screenshot();
        Assert.Contains("piece 0: Rail (-3, 0)-(0, -3)\n", screen);
        Assert.Contains("Rails \"3\"", screen);
        Assert.Contains("sounds: create\n", screen);
        Construction rail = Piece(0);
        // Uses the tolerant == because Vector3.Equals compares components exactly and the rotated
        // vector carries float error.
        Assert.True(rail.transform.rotation * new Vector3(1, 0, 0) == new Vector3(0.70710677f, -0.70710677f, 0));
        Assert.Equal(System.Math.Sqrt(18) * Scenes.PixelsPerMeter, rail.length, 3);
        Assert.Equal(System.Math.Sqrt(18), rail.GetComponent<BoxCollider>().size.x, 3);
        Assert.Equal(2, rail.GetComponents<SphereCollider>().Length);
        Assert.Equal(new[] { tk2dBatchedSprite.Type.TiledSprite, tk2dBatchedSprite.Type.Sprite, tk2dBatchedSprite.Type.Sprite },
            rail.GetComponent<tk2dStaticSpriteBatcher>().batchedSprites.Select(s => s.type));

        // Each kind spends its own stock: the second rail takes rails to 2, the prop takes props
        // to 1 and the rope takes ropes to 0. The rope's line has 21 points from (3, 0) to (3,
        // -3).
        player.Do("drag 0 -3 0 0", "click Prop", "drag 0 -3 3 0", "click Rope", "drag 3 0 3 -3");
        screen = player.Screenshot();
        Assert.Contains("piece 1: Rail (0, -3)-(0, 0)\npiece 2: Prop (0, -3)-(3, 0)\npiece 3: Rope (3, 0)-(3, -3), line of 21 points (3, 0) (3, -1.5) (3, -3)\n", screen);
        Assert.Contains("Rails \"2\", Props \"1\", Ropes \"0\"", screen);
    }

    [Fact]
    public void DragPastMaxLengthIsHeldAtTheSideItLeavesThrough()
    {
        // Each drag goes past 3 units on one axis; the expected end lies 3 from the start on that
        // axis, as (-3, 0) to (-2, 4) ending at (-2, 3).
        var player = Level1("drag -3 0 3 -1", "drag -3 0 -2 4", "drag 3 0 -3 1", "drag 3 0 2 -4");
        Assert.Contains("piece 0: Rail (-3, 0)-(0, 0)\npiece 1: Rail (-3, 0)-(-2, 3)\npiece 2: Rail (3, 0)-(0, 0)\npiece 3: Rail (3, 0)-(2, -3)\n", player.Screenshot());
    }

    [Fact]
    public void DragsThatBuildNothingSpendNoStock()
    {
        // A press on a GUI button (here Start) neither builds nor pans.
        var player = Level1("drag 7 -5 3 0", "drag -3 0 0 0", "tap -3 0", "drag -3 0 0 0", "drag 0 0 -3 0");
        string screen = player.Screenshot();
        // Only the second drag builds: the tap, the repeat of that drag and its reverse add no
        // piece, so one rail is spent and the camera stays put.
        Assert.Contains("piece 0: Rail (-3, 0)-(0, 0)\nvehicle", screen);
        Assert.Contains("Rails \"3\"", screen);
        Assert.Contains("camera: (0, 0) zoom 1\n", screen);

        // With ropes at 0 the second rope drag builds nothing, and after Start a rail drag builds
        // nothing though rails remain.
        player.Do("click Rope", "drag 3 0 3 -3", "drag -3 0 -3 -3", "click Start", "click Rail", "drag 3 0 3 3");
        screen = player.Screenshot();
        Assert.Contains("piece 1: Rope", screen);
        Assert.DoesNotContain("piece 2", screen);
        Assert.Contains("Rails \"3\", Props \"2\", Ropes \"0\"", screen);
    }

    [Fact]
    public void TapInRemoveModeRemovesThePieceAndGivesItsStockBack()
    {
        // The tap at (1.5, 0) is the middle of the rail from (3, 0) to (0, 0); removing it brings
        // rails back to 4.
        var player = Level1("drag 3 0 0 0", "click Remove", "tap 1.5 0");
        string screen = player.Screenshot();
        Assert.DoesNotContain("piece 0", screen);
        Assert.Contains("Rails \"4\"", screen);

        // The finish's trigger lies under this tap as well.
        player.Do("click Rail", "drag 3 0 6 0", "click Remove", "tap 5.8 0");
        screen = player.Screenshot();
        Assert.DoesNotContain("piece 1", screen);
        Assert.Contains("Rails \"4\"", screen);
    }

    [Fact]
    public void RemoveSparesPiecesOnEmptyGroundPansAndRuns()
    {
        // The drag pans the camera up 2, so its release lands on the rail again.
        var player = Level1("drag 3 0 0 0", "click Remove", "tap 5 5", "drag 1.5 0 1.5 -2");
        string screen = player.Screenshot();
        Assert.Contains("piece 0: Rail", screen);
        Assert.Contains("camera: (0, 2)", screen);
        player.Do("click Start", "tap 1.5 0");
        screen = player.Screenshot();
        Assert.Contains("piece 0: Rail", screen);
        Assert.Contains("Rails \"3\"", screen);
    }

    [Fact]
    public void PanAndZoomStayInsideTheLevelBounds()
    {
        // Dragging from (5, 5) to (3, 3) moves the camera by (2, 2); the next drag asks for 25
        // more on each axis and is held at x 4, y 2.
        var player = Level1("drag 5 5 3 3");
        Assert.Contains("camera: (2, 2) zoom 1\n", player.Screenshot());
        player.Do("drag 5 5 -20 -20");
        Assert.Contains("camera: (4, 2) zoom 1\n", player.Screenshot());
        player.Do("pinch 50");
        Assert.Contains("camera: (4, 2) zoom 1.5\n", player.Screenshot());
        player.Do("pinch -300");
        // Zooming out to 0.75 shows a third more on each axis, so the camera is pulled back inside
        // the bounds to (1.33, 0), while zooming in to 1.5 left it at (4, 2).
        Assert.Contains("camera: (1.33, 0) zoom 0.75\n", player.Screenshot());
    }
}
