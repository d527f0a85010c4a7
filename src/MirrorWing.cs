/*
 * Empty component that only adds a Mirror Wing menu entry and runs in edit mode.
 */
using UnityEngine;


[ExecuteInEditMode]
[AddComponentMenu("UnityFS/Helpers/Mirror Wing")]
public class MirrorWing : MonoBehaviour {

}
