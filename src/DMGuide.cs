/*
 * Fixed world-space positions, each getter building a new Vector3 on every read.
 */
using UnityEngine;

public class DMGuide : MonoBehaviour {
    public static Vector3 Top { get { return new Vector3(0, 0.7f, 1.0f); } }
    public static Vector3 Middle { get { return new Vector3(0, -0.39999998f, 0f); } }
    public static Vector3 Bottom { get { return new Vector3(0, -1.5f, -1.0f); } }
    public static Vector3 Disappear { get { return new Vector3(-7.2f, 0, -1.0f); } }
    public static Vector3 Spawn { get { return new Vector3(7.2f, 0, 1.0f); } }
}
