/*
 * Finds the grid regions around a position and swaps the caller's list. EventRegionsChanged is
 * raised only when the set of regions differs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpaceSubdivisionNavigator
{
    public Action EventRegionsChanged;

    private SpaceSubdivisionData _data;

    public SpaceSubdivisionNavigator(SpaceSubdivisionData data)
    {
        _data = data;
    }

    public void UpdateSurroundingRegions(Vector3 position, int radius, ref List<SpaceSubdivisionData.SubdivisionRegion> regions)
    {
        // Cell indices: with origin 0 and size 1000, position (2500, y, 1200) gives x 2 and z 1.
        int x = Mathf.FloorToInt((position.x - _data.Origin.x) / _data.RegionSize);
        int z = Mathf.FloorToInt((position.z - _data.Origin.z) / _data.RegionSize);
        // Integer division, so a partial last row is not visited.
        int rows = _data.Regions.Count / _data.Columns;
        List<SpaceSubdivisionData.SubdivisionRegion> found = new List<SpaceSubdivisionData.SubdivisionRegion>();
        // Covers a square of cells within the radius, clamped to the grid; radius 1 around (2, 1)
        // covers columns 1 to 3 and rows 0 to 2.
        for (int i = Mathf.Max(0, z - radius); i <= Mathf.Min(rows - 1, z + radius); i++)
        {
            for (int j = Mathf.Max(0, x - radius); j <= Mathf.Min(_data.Columns - 1, x + radius); j++)
            {
                found.Add(_data.Regions[i * _data.Columns + j]);
            }
        }
        // The set counts as unchanged when the counts match and every found region is present,
        // regardless of order.
        if (regions == null || regions.Count != found.Count || !found.TrueForAll(regions.Contains))
        {
            regions = found;
            EventRegionsChanged?.Invoke();
        }
    }
}
