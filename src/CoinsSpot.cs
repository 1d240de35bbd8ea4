/*
 * A coin that, when enabled, is tossed upward with a random sideways impulse and lands under
 * physics. After 2.5 to 3.5 s it becomes a UI element at the matching on-screen spot and eases
 * toward the dialog's coin mount point. It calls onCoinRecycleHandle when it arrives.
 */
using UnityEngine;
using System.Collections;

public class CoinsSpot : MonoBehaviour
{
    public delegate void OnCoinRecycleDelegate();
    public OnCoinRecycleDelegate onCoinRecycleHandle;
    public bool isFlyToCollect = false;
    Vector3 _targetScreen;
    Vector3 _targetWorld;

    public static CoinsSpot BuildBind(GameObject root)
    {
        var com = root.GetComponent<CoinsSpot>();
        if (com == null)
        {
            com = root.AddComponent<CoinsSpot>();
            com.Init();
        }
        return com;
    }

    private void Init()
    {
    }

    private void OnEnable()
    {
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<MeshCollider>().isTrigger = false;
        // The impulse is 7 upward plus up to 3.5 sideways on x and z, since each random component
        // in -0.5..0.5 is scaled by 7.
        GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-0.5f, 0.5f), 1, Random.Range(-0.5f, 0.5f)) * 7, ForceMode.Impulse);
        StartCoroutine(FlyToCollect());
    }

    IEnumerator FlyToCollect()
    {
        yield return new WaitForSeconds(Random.Range(2.5f, 3.5f));
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<MeshCollider>().isTrigger = true;
        // The world position goes to screen space through the drive camera, then back to a world
        // point on the UI camera, using the screen z as the depth.
        _targetScreen = BaseSinglton<CameraManager>.Instance.CameraFollowDrive.Camera.WorldToScreenPoint(transform.position);//目标物体坐标转屏幕坐标
        _targetWorld = UIManager.Instance.UiCamera.ScreenToWorldPoint(_targetScreen);
        // Setting the position while parented to PanelTran, then reparenting to CoinsMountPoint,
        // keeps the world position. Update therefore starts easing from where the coin appeared on
        // screen.
        transform.SetParent(BaseDialog<ShipmentDialog>.Instance.PanelTran);//修改父物体
        transform.position = _targetWorld;
        transform.SetParent(BaseDialog<ShipmentDialog>.Instance.CoinsMountPoint);//修改父物体
        gameObject.layer = LayerMask.NameToLayer("UI");
        isFlyToCollect = true;
    }

    void Update()
    {

        if (isFlyToCollect)
        {
            // Each frame covers 10 × deltaTime of the remaining local distance, about a sixth at
            // 60 fps. Once the coin is within 50 local units of the mount point, it stops and the
            // recycle callback runs once.
            transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, 10 * Time.deltaTime);
            if (Vector3.Distance(transform.localPosition, Vector3.zero)< 50)
            {
                isFlyToCollect = false;
                onCoinRecycleHandle();
            }
        }
    }
}
