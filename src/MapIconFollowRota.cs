/*
 * Copies the minimap icon rotation onto this transform every LateUpdate.
 */
using UnityEngine;

public class MapIconFollowRota : MonoBehaviour
{
	private void LateUpdate()
	{
		this.transform.rotation = BaseSinglton<MiniMapManager>.Instance.CurMiniMapIconRotation;
	}
}
