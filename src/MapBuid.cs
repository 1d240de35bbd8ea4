/*
 * Renders the road, building and pathway cameras into square offscreen textures and writes each
 * one as a PNG under Application.dataPath. InitSetCom, on the component's context menu, finds the
 * three cameras by child name.
 */
using UnityEngine;

public class MapBuid : MonoBehaviour
{
    public Camera RoadCamera;
    public Camera BuildingCamera;
    public Camera PathWayCamera;

    void Start()
    {
    }

	void Update ()
    {
	}

    /// <summary>
    /// Each camera renders once into its own mapSize×mapSize ARGB32 texture with a 32-bit depth
    /// buffer. The resulting file is Application.dataPath + "//" + path + "/MapBuid_*.png".
    /// WriteAllBytes throws if that folder does not already exist.
    /// </summary>
    public void CreateMapImg(int mapSize,string path)
    {
        int width = mapSize;
        int height = mapSize;

        RenderTexture roadRt = new RenderTexture(width, height, 32, RenderTextureFormat.ARGB32);
        RenderTexture buildingRt = new RenderTexture(width, height, 32, RenderTextureFormat.ARGB32);
        RenderTexture pathwayRt = new RenderTexture(width, height, 32, RenderTextureFormat.ARGB32);

        this.RoadCamera.targetTexture = roadRt;
        this.BuildingCamera.targetTexture = buildingRt;
        this.PathWayCamera.targetTexture = pathwayRt;

        this.RoadCamera.Render();
        SaveCameraRenderToTex2D(roadRt, "/" + path+"/MapBuid_Road.png");
        this.BuildingCamera.Render();
        SaveCameraRenderToTex2D(buildingRt, "/" + path+"/MapBuid_Buiding.png");
        this.PathWayCamera.Render();
        SaveCameraRenderToTex2D(pathwayRt, "/" + path+"/MapBuid_PathWay.png");
    }

    /// <summary>
    /// ReadPixels copies from whichever RenderTexture is active, so the target is made active
    /// first. Afterward, active is cleared and both the render texture and the Texture2D are
    /// destroyed.
    /// </summary>
    private void SaveCameraRenderToTex2D(RenderTexture renderTex,string filePath)
    {
        RenderTexture.active = renderTex;

        //保存的图片大小
        Texture2D tex = new Texture2D(renderTex.width, renderTex.height);
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        tex.Apply();

        //图片保存地址
        var newFile = Application.dataPath + "/" + filePath;

        //将图片保存到指定路径
        System.IO.File.WriteAllBytes(newFile, tex.EncodeToPNG());

        Debug.Log("图片保存成功" + newFile);
        RenderTexture.active = null;
        Destroy(renderTex);
        Destroy(tex);
    }

    [ContextMenu("获取组件")]
    public void InitSetCom()
    {
        // Find returns null for a missing child name, in which case the GetComponent call here
        // throws.
        RoadCamera = this.gameObject.transform.Find("CameraRoad").GetComponent<Camera>();
        BuildingCamera = this.gameObject.transform.Find("CameraBuilding").GetComponent<Camera>();
        PathWayCamera = this.gameObject.transform.Find("CameraPathWay").GetComponent<Camera>();
    }
}
