/*
 * Shows the progress of one job as two pairs of child objects, one for loading and one for
 * unloading, each with an Active and an UnActive child. Init must find all four children before
 * any show method runs. Each method sets both children of its pair, so exactly one of them is
 * visible.
 */
using UnityEngine;

/// <summary>
/// 普通任务进度Item(一个工作的装货、卸货进度)
/// </summary>
public class NormalTaskProcessItem : BaseComponet
{
    private GameObject _shipmentActive;//装货完成
    private GameObject _shipmentUnActive;//装货未完成
    private GameObject _unloadActive;//卸货完成
    private GameObject _unloadUnActive;//卸货未完成

    public NormalTaskProcessItem(UIComType type, Transform father) : base(type, father)
    {
    }

    public override void Init()
    {
        base.Init();
        // The paths are relative to the item root; a missing child throws when .gameObject is
        // read.
        _shipmentActive = ComTran.Find("Shipment/Active").gameObject;
        _shipmentUnActive = ComTran.Find("Shipment/UnActive").gameObject;
        _unloadActive = ComTran.Find("Unload/Active").gameObject;
        _unloadUnActive = ComTran.Find("Unload/UnActive").gameObject;
    }

    public void FinishShipmentShow()
    {
        _shipmentActive.SetActive(true);
        _shipmentUnActive.SetActive(false);
    }

    public void UnfinishShipmentShow()
    {
        _shipmentActive.SetActive(false);
        _shipmentUnActive.SetActive(true);
    }

    public void FinishUnloadShow()
    {
        _unloadActive.SetActive(true);
        _unloadUnActive.SetActive(false);
    }

    public void UnfinishUnloadShow()
    {
        _unloadActive.SetActive(false);
        _unloadUnActive.SetActive(true);
    }
}
