/*
 * Checks that the space partition loads world objects near the plane and lets them go when the
 * plane moves away. Loaded gathers every element instance the partition currently holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    private static List<GameObject> Loaded()
    {
        return Object.FindObjectOfType<SpacePartition>().SubdivisionData.Regions.SelectMany(r => r.Elements).Where(e => e.Instance != null).Select(e => e.Instance).ToList();
    }

    [Fact]
    public void RegionsAroundThePlaneLoadTenPerFrameAndThoseLeftGoBackToThePool()
    {
        FreeFlightTests.Fly("Cub", 0, 1);
        Assert.Equal(10, Loaded().Count);
        Host.Run("frames 1");
        Assert.Equal(20, Loaded().Count);
        Host.Run("frames 20");
        List<GameObject> first = Loaded();
        Assert.Equal(9 * 12, first.Count);
        FreeFlightTests.At(new Vector3(4500f, 300f, 4500f), 40f, 30);
        List<GameObject> now = Loaded();
        Assert.Equal(4 * 12, now.Count);
        Assert.All(now, g => Assert.Contains(g, first));
        // Loading adds 10 instances per frame up to 108. After the move 48 remain, all from the
        // first set, and 60 of the first set, the number that left, are inactive.
        Assert.Equal(first.Count - now.Count, first.Count(g => !g.activeSelf));
    }
}
