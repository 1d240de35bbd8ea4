/*
 * Runs the driving tutorial as a chain of named trigger checkpoints. SwitchCollider records which
 * checkpoint name is expected next and hooks DriveGuide onto the current vehicle's impact
 * callback. DriveGuide acts only when the touched transform's name matches that expectation; it
 * then plays a plot or tells GuideDrive or the control dialog to move to the next state. Reaching
 * Destination5 parks the vehicle, and FinishDriveGuide releases GuideDrive. BeginGuide is a
 * separate path that places the vehicle, marks the guide complete and starts the city.
 */
using CitySimulation;
using System;
using UnityEngine;

/// <summary>
/// 引导管理类 （新手引导二：驾驶；外卖；）
/// </summary>
public class NoviceGuideManager : BaseSinglton<NoviceGuideManager>
{
    /// <summary>
    /// Values run in checkpoint order, from the first forward drive to the final destination.
    /// </summary>
    public enum GuideDriveState
    {
        MoveForward = 0,
        MoveBack = 1,
        Turn = 2,
        Destination1 = 3,//去取外卖1
        Destination2 = 4,//去取外卖2
        Destination3 = 5,//去修理厂铲车手里要钥匙
        Destination4 = 6,//去换新车
        Destination5 = 7,//驾驶到终点
    }


    #region 新手引导一：初始移动&选择控制方式;新手引导二：驾驶；

    public NoviceGuideDrive GuideDrive; 

    /// <summary>
    /// Only Init assigns this, so it keeps the impact component of whichever vehicle was current at
    /// that time.
    /// </summary>
    private VehicleImpact VehicleImpact;
    /// <summary>
    /// The name DriveGuide will accept next. For Destination2 and Destination3 it is CollectMoney
    /// and CollectRepir, which DriveGuide matches with Contains rather than equality.
    /// </summary>
    private string CurColliderName;
    private bool IsSkipDriveGuide;
    public override void Init()
    {
        base.Init();
        VehicleImpact = VehicleManager.Instance.CurVehicleImpact;

        GuideDrive = NoviceGuideDrive.BuildNoviceGuideDrive(); 
    }

    public void BeginGuide()
    {
        AlneNorAdManager.Instance.TrackEvent("ddsftk", true);

       

        VehicleManager.Instance.SetDriveState(DriveState.Free);
        VehicleManager.Instance.DriveCurVehicle();
        CameraManager.Instance.CameraFollowDrive.OpenRender();
        LoadingPoint loadingPoint = BaseDialog<LoadingResDialog>.Instance.PaddingLodingPoint();
        VehicleShowPos vehicleShowPos = PlayerData.Instance.CityConfig.RandomVehiclePos();
        vehicleShowPos.SetVehiclePos(VehicleManager.Instance.CurVehicleController.transform);
        PlayerData.Instance.CityConfig.RecoverImpactItem();
        VehicleManager.Instance.MissionBackFreeDriver();
        VehicleManager.Instance.FlameoutCurVehicle();
        // Everything inside runs only after the loading point completes. Dialogs are hidden, the
        // control dialog is shown in button-steer mode with its gearbox synced, the guide is saved
        // as complete and the city is started.
        loadingPoint.CompeletePoint(() =>
        {
            UIManager.Instance.HideAllDialog();


            BaseDialog<ControlDialog>.Instance.Show(true, 0);
            SaveDataManager.Instance.SetControlMode(ControlMode.ButtonSteer);
            BaseDialog<ControlDialog>.Instance.SwitchControlMode(SaveDataManager.Instance.CurControlMode);
            BaseDialog<ControlDialog>.Instance.SyncGearBoxShow();

            PlayerPrefsTools.SetIsCompleteGuide(true);

            UIManager.Instance.HideAllDialog();

            CityStartIn.StartIn();

        });
    }



    /// <summary>
    /// 新手引导操作说明一完成后
    /// </summary>
    public void AfterChooseControlMode()
    {

        // Plot 2003 plays first; the MoveForward step starts only from its end callback.
        PlotContent plotContent = UtilsTools.FindPlotContent(2003);

        BaseDialog<PlotDialog>.Instance.PaddingPlot(plotContent, 
            () => {  
                BaseDialog<ControlDialog>.Instance.GuideAccordingToSort(GuideDriveState.MoveForward);

            });
    }




    /// <summary>
    /// 引导任务完成之后（新手引导二：驾驶）
    /// </summary>
    public void FinishDriveGuide()
    {
        BaseDialog<GuideInfoDialog>.Instance.ShowAndBindMission(null, 0, IsSkipDriveGuide);

        SaveDataManager.Instance.SetCurDriveVehicle(1001);
        // Once GuideDrive is null, DriveGuide returns at its first check, so further trigger
        // contacts do nothing.
        GuideDrive.Recycle();
        GuideDrive = null;
    }

    /// <summary>
    /// 跳过引导驾驶
    /// </summary> 
    public void SkipDriveGuide()
    {
    }


    public void SwitchCollider(GuideDriveState GuideState)
    {
        switch (GuideState)
        {
            case GuideDriveState.MoveForward:
                AlneNorAdManager.Instance.TrackEvent("n1bgf5", true);

                // Only MoveForward and Turn open a trigger here. Turn opens the Destination1
                // trigger ahead of time and lowers the vehicle's rolling resistance to 0.03.
                GuideDrive.OpenGuideTrigger(GuideDriveState.MoveForward);
                CurColliderName = "MoveForward";
                VehicleImpact.onNoviceGuideHandle = DriveGuide;
                break;
            case GuideDriveState.MoveBack:
                AlneNorAdManager.Instance.TrackEvent("ffnuvi", true);
                CurColliderName = "MoveBack";
                VehicleImpact.onNoviceGuideHandle = DriveGuide;
                break;
            case GuideDriveState.Turn:
                AlneNorAdManager.Instance.TrackEvent("qqbam3", true);

                GuideDrive.OpenGuideTrigger(GuideDriveState.Destination1);
                VehicleManager.Instance.CurVehicleData.VehicleController.rollingResistance = 0.03f;
                CurColliderName = "Turn";
                VehicleImpact.onNoviceGuideHandle = DriveGuide;
                break;
            case GuideDriveState.Destination1:
                CurColliderName = "Destination1";
                VehicleImpact.onNoviceGuideHandle = DriveGuide;
                break;
            case GuideDriveState.Destination2:
                AlneNorAdManager.Instance.TrackEvent("2b0jwj", true);

                // Destination2 and Destination3 leave onNoviceGuideHandle untouched. After the
                // Destination1 checkpoint it is still DriveGuide, because only the MoveForward,
                // MoveBack and Turn branches of DriveGuide clear it.
                CurColliderName = "CollectMoney";
                break;
            case GuideDriveState.Destination3:
                AlneNorAdManager.Instance.TrackEvent("vg78f4", true);

                CurColliderName = "CollectRepir";
                break;
            case GuideDriveState.Destination4:
                CurColliderName = "Destination4";
                VehicleImpact.onNoviceGuideHandle = DriveGuide;
                break;
            case GuideDriveState.Destination5:
                CurColliderName = "Destination5";
                VehicleImpact.onNoviceGuideHandle = DriveGuide;
                break;
        }
    }
    /// <summary>
    /// Both the touched name and CurColliderName must match, so touching a checkpoint out of order,
    /// such as MoveBack while MoveForward is expected, is ignored.
    /// </summary>
    public void DriveGuide(Transform transform)
    {
        if (GuideDrive == null)
        {
            return;
        }
        if (transform.name == "MoveForward" && CurColliderName == "MoveForward")
        {
            Debug.Log("coll" + CurColliderName);
            // Cleared before the plot so that repeated contacts with the same trigger during the
            // plot do not start it again.
            VehicleImpact.onNoviceGuideHandle = null;

            PlotContent plotContent = UtilsTools.FindPlotContent(2004);
            BaseDialog<PlotDialog>.Instance.PaddingPlot(plotContent, () =>
            {
                BaseDialog<ControlDialog>.Instance.GuideAccordingToSort(GuideDriveState.MoveBack);
            });
        }
        else if (transform.name == "MoveBack" && CurColliderName == "MoveBack")
        {
            VehicleImpact.onNoviceGuideHandle = null;

            PlotContent plotContent = UtilsTools.FindPlotContent(2006);
            BaseDialog<PlotDialog>.Instance.PaddingPlot(plotContent, () =>
            {
                BaseDialog<ControlDialog>.Instance.GuideAccordingToSort(GuideDriveState.Turn);
            });
        }
        else if (transform.name == "Turn" && CurColliderName == "Turn")
        {
            VehicleImpact.onNoviceGuideHandle = null;
            VehicleManager.Instance.StopCurVehicleToGearP();
            BaseDialog<ControlDialog>.Instance.RecoverHierarchy();//恢复控制界面节点
            PlotContent plotContent = UtilsTools.FindPlotContent(2008);
            BaseDialog<PlotDialog>.Instance.PaddingPlot(plotContent, () =>
            {
                // Checked again because the plot ends later, and FinishDriveGuide may have
                // released GuideDrive in between.
                if (GuideDrive == null)
                {
                    return;
                }
                GuideDrive.GuideAccordingToSort(GuideDriveState.Destination1);
            });
        }
        else if (transform.name == "Destination1" && CurColliderName == "Destination1")
        {
            GuideDrive.GuideAccordingToSort(GuideDriveState.Destination2);
        }
        else if (transform.name.Contains("CollectMoney") && CurColliderName == "CollectMoney")
        {
            GuideDrive.GuideAccordingToSort(GuideDriveState.Destination3);
        }
        else if (transform.name.Contains("CollectRepir") && CurColliderName == "CollectRepir")
        {
            GuideDrive.GuideAccordingToSort(GuideDriveState.Destination4);
        }
        else if (transform.name == "Destination4" && CurColliderName == "Destination4")
        {
            GuideDrive.GuideAccordingToSort(GuideDriveState.Destination5);
        }
        else if (transform.name == "Destination5" && CurColliderName == "Destination5")
        {
            // Final checkpoint: the vehicle is parked, then the guide info dialog is shown,
            // vehicle 1001 is set as current and GuideDrive is released.
            VehicleManager.Instance.StopCurVehicleToGearP();
            FinishDriveGuide();
        }

    }
   
    #endregion

}
