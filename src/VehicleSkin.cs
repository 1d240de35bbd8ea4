/*
 * Gives access to a vehicle mesh's body, sign and light materials by fixed slots 0, 1 and 2. It
 * swaps the body texture, which can be passed directly or loaded from a path.
 */
using UnityEngine;

public class VehicleSkin : MonoBehaviour 
{
	/// <summary>
	/// The fixed slot indices require the renderer to have at least three materials.
	/// </summary>
	const int BODY_MAT_INDEX = 0;

	const int SINGN_MAT_INDEX = 1;

	const int LIGHT_MAT_INDEX = 2;

	/// <summary>
	/// 车身的以及mesh渲染组件
	/// </summary>
	public MeshRenderer VehicleMeshRenderer;

	/// <summary>
	/// 车身材质
	/// </summary>
	public Material BodyMat { get { return VehicleMeshRenderer.materials[BODY_MAT_INDEX]; } }

	/// <summary>
	///  tag/msign材质
	/// </summary>
	public Material SignMat { get { return VehicleMeshRenderer.materials[SINGN_MAT_INDEX]; } }

	/// <summary>
	///  灯光材质
	/// </summary>
	public Material LightMat { get { return VehicleMeshRenderer.materials[LIGHT_MAT_INDEX]; } }

	/// <summary>
	/// 设置身体皮肤
	/// </summary>
	public void SetBodySkin ( Texture texture)
	{
		// Renderer.materials hands this renderer its own material instances, so the texture change
		// affects only this vehicle.
		if (BodyMat != null)
			BodyMat.mainTexture = texture;
	}

	/// <summary>
	/// 设置身体皮肤
	/// </summary>
	public void SetBodySkin(string texturePath)
	{
		// Loads the texture through UtilsTools and then uses the Texture overload.
		Texture texture = UtilsTools.LoadTexture(texturePath);
		SetBodySkin(texture);
	}

    [ContextMenu("自动获取组件")]
    void InitSetCom()
    {
        // Run from the inspector context menu. It needs a child at the path VehicleMesh/Body that
        // has a MeshRenderer.
        VehicleMeshRenderer = transform.Find("VehicleMesh/Body").GetComponent<MeshRenderer>();
    }
}
