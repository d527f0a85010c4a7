using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world's objects split into a grid of square regions, row by row from Origin along x then z.
/// </summary>
public class SpaceSubdivisionData : ScriptableObject
{
    [Serializable]
    public class SubdivisionElement
    {
        [NonSerialized]
        public GameObject Instance;

        public UnityEngine.Object Object;

        public Vector3 Position;

        public Quaternion Rotation;
    }

    [Serializable]
    public class SubdivisionRegion
    {
        public List<SubdivisionElement> Elements = new List<SubdivisionElement>();
    }

    public Vector3 Origin;

    public float RegionSize = 1000f;

    public int Columns = 1;

    public List<SubdivisionRegion> Regions = new List<SubdivisionRegion>();
}
