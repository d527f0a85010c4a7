/*
 * Scene component that holds the space subdivision asset for this world.
 */
using UnityEngine;

public class SpacePartition : MonoBehaviour
{
    [SerializeField]
    private SpaceSubdivisionData _subdivisionData;

    public SpaceSubdivisionData SubdivisionData
    {
        get { return _subdivisionData; }
    }
}
