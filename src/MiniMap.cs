/*
 * Holds a map's world size; OrthoSize halves it for orthographic cameras.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour
{
	[Header("地图大小")]
	public float MapSize;

	public float OrthoSize { get { return this.MapSize * 0.5f; } }
}
