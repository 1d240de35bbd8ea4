/*
 * Lets a trigger collider on a car's child object reach that car's controller and gear box, which
 * the context menu copies from the root parent.
 */
using EVP;
using UnityEngine;

/// <summary>
/// 每个车(NPC、玩家)的 触发器区域(触发一些操作)之类的,挂载这个脚本
/// </summary>
public class VehicleTaskTrigger : MonoBehaviour
{
	public VehicleController VehicleController;

    public GearBox GearBox;
    
    [ContextMenu("获取组件")]
    private void InitGetCom()
    {
	    Transform rootParent = UtilsTools.FindRootParentTransform(transform);
	    VehicleController = rootParent.GetComponent<VehicleController>();
	    GearBox = rootParent.GetComponent<GearBox>();
    }
}
