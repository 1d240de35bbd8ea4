/*
 * Edit-mode helper that shows a spawn area as a uniformly scaled object whose half x scale is the
 * area's Range. InitSet loads a config's position and range into it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CollectPosEditor : MonoBehaviour {
    public float Radius;
    public float Range
    {
        get
        {
            return transform.localScale.x * 0.5f;
        }
    }

    public Vector3 Position
    {
        get
        {
            return transform.position;
        }
    }

    public static CollectPosEditor BuildBind(GameObject obj)
    {
        var com = obj.GetComponent<CollectPosEditor>();
        if (com != null)
        {
            return com;
        }
        com = obj.AddComponent<CollectPosEditor>();
        com.Init();
        return com;
    }

    private void Init()
    {

    }

	// Update is called once per frame
	void Update ()
    {
        // Compares Radius with Range*2, which equals localScale.x, and resizes when they differ.
        if (Radius != Range * 2)
        {
            SetSize(Radius);
        }
	}

    void SetSize(float radius)
    {

        // The scale is the diameter, so Range reads back the radius: radius 3 gives scale 6 and
        // Range 3.
        transform.localScale = new Vector3(radius * 2f, radius * 2f, radius * 2f);
        Radius = radius;
    }

    public void InitSet(CollectPropConfigContent content)
    {
        this.transform.position = content.Position;
        SetSize(content.Range);
    }

}
