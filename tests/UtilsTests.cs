using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UtilsTests
{
    [Fact]
    public void VectorIntersectionFindsTheCrossingInsideBothSegments()
    {
        Assert.Equal(new Vector3(0, -0.5f, 0), Utils.vectorIntersection(new Vector3(-3, 0, 0), new Vector3(3, -1, 0), new Vector3(0, 3, 0), new Vector3(0, -3, 0)));
        Assert.Equal(new Vector3(-2.25f, 3, 0), Utils.vectorIntersection(new Vector3(-3, 0, 0), new Vector3(-2, 4, 0), new Vector3(-6, 3, 0), new Vector3(0, 3, 0)));
    }

    [Fact]
    public void VectorIntersectionOutsideASegmentGivesNoCrossing()
    {
        Vector3 none = new Vector3(0, 0, -1);
        // The lines cross at y = 0.5, beyond the first segment's end.
        Assert.Equal(none, Utils.vectorIntersection(new Vector3(-3, 0, 0), new Vector3(3, -1, 0), new Vector3(-6, -3, 0), new Vector3(-6, 3, 0)));
        // The lines cross at x = 15, beyond the side's end.
        Assert.Equal(none, Utils.vectorIntersection(new Vector3(-3, 0, 0), new Vector3(3, -1, 0), new Vector3(-6, -3, 0), new Vector3(0, -3, 0)));
        // A level or upright segment whose line meets the side past the segment's end.
        Assert.Equal(none, Utils.vectorIntersection(new Vector3(-3, 0, 0), new Vector3(1, 0, 0), new Vector3(-6, -3, 0), new Vector3(-6, 3, 0)));
        Assert.Equal(none, Utils.vectorIntersection(new Vector3(0, -3, 0), new Vector3(0, 1, 0), new Vector3(-3, 3, 0), new Vector3(3, 3, 0)));
    }

    [Fact]
    public void RoundToGridTakesTheNearestLineAndHalvesToEven()
    {
        Assert.Equal(new Vector3(2, -1, 0), Utils.roundToGrid(new Vector3(2.4f, -0.6f, 7), 1));
        Assert.Equal(2f, Utils.roundToGrid(2.5f, 1));
        Assert.Equal(4f, Utils.roundToGrid(3.1f, 2));
    }
}
