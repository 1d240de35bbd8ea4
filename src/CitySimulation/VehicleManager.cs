/*
 * A singleton that owns the city's vehicles: the one the player drives and the preview models
 * shown in menus. Drivable vehicles are cached by id in DicVehicleData and previews in
 * DicExhibitionVehicleData, both built from the prefab path found for that id. _curVehicleData is
 * the vehicle being driven. Switching parks it in P, saves its durability, records the new id in
 * save data, loads that vehicle, retargets CarPhoneInput and the cameras, and destroys the other
 * cached drivable vehicles. A trial mode remembers the original id so the player can be switched
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CitySimulation;

namespace CitySimulation
{
    //加载车辆控制类：创建车辆模型，行走车辆，切换车辆；
    public class VehicleManager : BaseSinglton<VehicleManager>
    {
        /// <summary>
        /// Callback types used by GetExhibitionVehicle, fired around the loading of a preview model
        /// that is not yet cached.
        /// </summary>
        public delegate void OnStartLoadVehicleHandle();

        public delegate void OnVehicleLoadCompeleteHandle();

        //开始加载车辆回调
        private OnStartLoadVehicleHandle _onStartLoadVehicleHandle;

        //车辆加载完成后回调
        private OnVehicleLoadCompeleteHandle _onVehicleLoadCompeleteHandle;

        //车载电话输入，链接车与控制模式
        public CarPhoneInput CarPhoneInput;
        //车辆数据缓存，避免重新拿预制体组件
        private VehicleData _curVehicleData;

        /// <summary>
        /// Cache of drivable vehicles keyed by id. After each switch, ClearUselessDriveVehicle
        /// leaves only the current vehicle in it.
        /// </summary>
        public Dictionary<int, VehicleData> DicVehicleData = new Dictionary<int, VehicleData>();

        /// <summary>
        /// Previews are kept apart from the driving cache, so the same id can exist in both with a
        /// different setup type.
        /// </summary>
        public Dictionary<int, VehicleData> DicExhibitionVehicleData = new Dictionary<int, VehicleData>();

        //当前操控状态
        public DriveState CurDriveState;

        /// <summary>
        /// These accessors dereference _curVehicleData, so they need Init to have loaded a vehicle
        /// first.
        /// </summary>
        public GameObject CurDriveVehicleObj
        {
            get { return _curVehicleData.VehicleObj; }
        }

        public EVP.VehicleController CurVehicleController
        {
            get { return _curVehicleData.VehicleController; }
        }

        public GearBox CurGearBox
        {
            get { return _curVehicleData.GearBox; }
        }

        public VehicleData CurVehicleData
        {
            get { return _curVehicleData; }
        }

        public VehicleImpact CurVehicleImpact
        {
            get { return _curVehicleData.VehicleImpact; }
        }

        /// <summary>
        /// Adds the input component to this object, loads the vehicle whose id is saved, sets the
        /// Free state and silences engine sound and exhaust. Input and cameras are not bound here;
        /// DriveCurVehicle does that.
        /// </summary>
        public override void Init()
        {
            CarPhoneInput = gameObject.AddComponent<CarPhoneInput>();
            _curVehicleData = LoadCurDriveVehicle();           
            SetDriveState(DriveState.Free);
            FlameoutCurVehicle ();
        }

        public override void Build()
        {
        }

        //创建车辆数据，根据车辆Id，从资源路径加载预制体组件VehicleData，运行时Instansiate出来
        private VehicleData CreateaVehicle(int vehicleId)
        {
            // Looks up the content for the id, loads the prefab from its path and initialises its
            // VehicleData with the id. The vehicle comes back hidden, and callers decide when to
            // show it.
            VehicleContent vehicleContent = UtilsTools.FindVehicleContent(vehicleId);
            string prefabPath = vehicleContent.PrefabPath;
            GameObject vehiclePrefab = UtilsTools .LoadGameObject(prefabPath);
            VehicleData vehicleData = vehiclePrefab.GetComponent<VehicleData>();
            vehicleData.Init(vehicleId);
            vehicleData.SetVisble(false);
            return vehicleData;
        }

        //通过车辆Id，加载车辆模型行走车辆
        public VehicleData LoadDriveVehicle(int vehicleId)
        {

            // A cache hit returns the existing instance. Only a newly created vehicle goes through
            // the ForDrive setup.
            if (DicVehicleData.ContainsKey(vehicleId))
                return DicVehicleData[vehicleId];

            VehicleData vehicleData = CreateaVehicle(vehicleId);

            vehicleData.InitSettingVehicle(VehicleData.VehicleDataType.ForDrive);

            DicVehicleData.Add(vehicleId, vehicleData);
            return DicVehicleData[vehicleId];
        }

        //加载当前车辆
        public VehicleData LoadCurDriveVehicle()
        {  
            // The current id comes from save data, so it reflects the latest SetCurDriveVehicle
            // call.
            int curVehicleId = SaveDataManager.Instance.CurDriveVehicleId;

            return LoadDriveVehicle(curVehicleId);
        }
        //行走当前车辆
        public void DriveCurVehicle()
        {        
            // Binding happens only when both controller and gearbox exist. The camera view config
            // comes from the vehicle content's CameraConfigId. Afterwards, upgrade levels are
            // applied and collision impact is switched on.
            if (CurVehicleController != null && CurGearBox != null)
            {
                VehicleContent vehicleContent = UtilsTools .FindVehicleContent(_curVehicleData.VehicleId);

                CameraViewConfigContent cameraConfigContent = UtilsTools.FindCameraViewConfigContent(vehicleContent.CameraConfigId);

                DriveVehicle(CurVehicleController, CurGearBox, cameraConfigContent);

                RefreshCurVehicleProperty();

                _curVehicleData.VehicleImpact.OpenImpact();
            }
        }

        //通过车辆控制器和变速箱行走车辆
        public void DriveVehicle(EVP.VehicleController vehicleController , GearBox gearBox,CameraViewConfigContent cameraConfigContent)
        {
            // CarPhoneInput reads these two fields on every physics step, so reassigning them is
            // what moves touch input onto the new vehicle.
            CarPhoneInput.Target= vehicleController;
            CarPhoneInput.GearBox = gearBox;          

            //跟随操作相机切换目标车辆
            CameraManager.Instance.Projector_CameraFollow.ChangeTarget(vehicleController);

            //驾驶跳视角相机切换目标车辆      
            CameraManager.Instance.CameraFollowDrive.ChangeTarget(vehicleController,cameraConfigContent);
            CameraManager.Instance.CameraFollowDrive.SetVisble(true);
            CameraManager.Instance.CameraFollowDrive.OpenRender();
        }

        //通过更换车辆Id，切换车辆
        public void ChangeDriveVehicle(int vehicleId)
        {
            UIManager.Instance.HideAllDialog();

            LoadingPoint loadingPoint = BaseDialog<LoadingResDialog>.Instance.PaddingLodingPoint();

            //停放当前驾驶车辆
            StopCurVehicleToGearP();
            // The old vehicle is parked, silenced and its durability saved before the saved id
            // changes. After this point _curVehicleData refers to the new vehicle.
            FlameoutCurVehicle();

            _curVehicleData.VehicleImpact.CloseImpact();

            _curVehicleData.VehicleImpact.SaveDurableInfo();

            //存档切换车辆
            SaveDataManager.Instance.SetCurDriveVehicle(vehicleId);

            // LoadCurDriveVehicle reads the id written just above, so the save call must come
            // first.
            _curVehicleData = LoadCurDriveVehicle();

            PlayerData.Instance.CityConfig.RandomVehiclePos();
            PlayerData.Instance.CityConfig.CurVehicleShowPos.SetVehiclePos(_curVehicleData.transform);

            //跟随操作相机切换目标车辆
            DriveCurVehicle();

            _curVehicleData.SetVisble(true);

            // A second flameout after DriveCurVehicle leaves the newly driven vehicle with sound
            // and exhaust off until LaunchVehicle is called.
            FlameoutCurVehicle();

            //清理无用车辆
            ClearUselessDriveVehicle();

            loadingPoint.CompeletePoint();
        }

        //通过TryId替换正在行走车辆
        public void ChangeTryVehicle(int TryVehicleId)
        {
            // Only the first trial records the original id. Chained trials keep the vehicle the
            // player had before, so ChangeOriginalVehicle returns to that one.
            if (!_isTryingVehicle)
            {
                _currentVehicleId = _curVehicleData.VehicleId;
            }
            _tryingVehicleId = TryVehicleId;

            //停放当前驾驶车辆
            StopCurVehicleToGearP();

            _curVehicleData.VehicleImpact.CloseImpact();

            _curVehicleData.VehicleImpact.SaveDurableInfo();

            //存档切换车辆
            SaveDataManager.Instance.SetCurDriveVehicle(TryVehicleId);
            // Unlike ChangeDriveVehicle, this does not move the vehicle to a show point and does
            // not silence it. The trial id is also written to save data.
            _curVehicleData = LoadCurDriveVehicle();

            //跟随操作相机切换目标车辆
            DriveCurVehicle();

            _curVehicleData.SetVisble(true);

            //清理无用车辆
            ClearUselessDriveVehicle();

            _isTryingVehicle = true;
        }

        public void ChangeOriginalVehicle()
        {
            // This goes through ChangeDriveVehicle, which writes the original id back into save
            // data and repositions the vehicle.
            ChangeDriveVehicle(_currentVehicleId);
        }

        //隐藏已加载的车辆模型
        public void HideDriveVehicle()
        {
            foreach (KeyValuePair<int, VehicleData> item in DicVehicleData)
            {
                item.Value.SetVisble(false);
            }
        }

        //清理无用车辆
        private void ClearUselessDriveVehicle()
        {
            // The loop iterates a copy so entries can be removed from the dictionary. Every entry
            // except the current one is removed, hidden and destroyed. For example, with cache {3,
            // 5} and current 5, vehicle 3 is destroyed.
            List<VehicleData> tempVehicleList = DicVehicleData.Values.ToList();
            for (int i = tempVehicleList.Count - 1; i >= 0; i--)
            {
                if (tempVehicleList[i].VehicleId == _curVehicleData.VehicleId) continue;

                VehicleData vehicleData = tempVehicleList[i];

                DicVehicleData.Remove(tempVehicleList[i].VehicleId);
                tempVehicleList.Remove(tempVehicleList[i]);

                vehicleData.SetVisble(false);
                Object.Destroy(vehicleData.VehicleObj);
            }
        }

        //刷新当前车辆属性
        public void RefreshCurVehicleProperty()
        {
            if (_curVehicleData != null)
            {
                // The property config combines the content data with the saved power and control
                // levels. It is pushed to the controller, and durability is then reloaded from
                // save data.
                VehicleInfo vehicleInfo = SaveDataManager.Instance.GetVehicleInfo( _curVehicleData .VehicleId );
                VehicleContent vehicleContent = UtilsTools.FindVehicleContent(_curVehicleData.VehicleId);
                VehiclePropertyConfig propertyConfig = new VehiclePropertyConfig(vehicleContent, vehicleInfo.PowerLv, vehicleInfo.ControlLv);
                _curVehicleData.VehicleController.SetVehicleProperty(propertyConfig);
                //刷新车辆耐久属性
                _curVehicleData.VehicleImpact.LoadDurableInfo();
                
            }
        }

        //检索调取传入的车辆数据
        private bool TryGetExhibitionVehicle(int vehicleId, out VehicleData vehicleData)
        {
            if (DicExhibitionVehicleData.ContainsKey(vehicleId))
            {
                vehicleData = DicExhibitionVehicleData[vehicleId];
                return true;
            }

            vehicleData = null;
            return false;
        }

        //设置车辆操控状态
        public void SetDriveState(DriveState driveState)
        {
            CurDriveState = driveState;
        }

        //设置当前车辆控制器的世界坐标
        public void SetCurVehiclePosition(Vector3 position)
        {
            CurVehicleController.transform.position = position;
        }

        //设置当前车辆控制器的世界角度
        public void SetCurVehicleRotation(Vector3 eulerAngles)
        {
            CurVehicleController.transform.eulerAngles = eulerAngles;
        }

        //停放当前车辆
        public void StopCurVehicleToGearP()
        {
            CurVehicleController.StopVehicle();

            // ControlDialog is only updated while it is visible, so a hidden dialog keeps its old
            // brake and gear display.
            if (BaseDialog<ControlDialog>.Instance.IsVisble)
            {
                BaseDialog<ControlDialog>.Instance.TryStopBrake();
            }

            CurGearBox.ChangeGearSelector(TransmissionGearSelector.P);

            if (BaseDialog<ControlDialog>.Instance.IsVisble)
            {
                BaseDialog<ControlDialog>.Instance.SyncGearBoxShow();
            }
        }

        //将车辆操控切换到自由行动状态
        public void MissionBackFreeDriver()
        {
            BaseSinglton<VehicleManager>.Instance.StopCurVehicleToGearP();
            // ExitTryVehicle switches back to the original vehicle, so the alarm and camera calls
            // below act on that vehicle.
            if (BaseSinglton<VehicleManager>.Instance._isTryingVehicle == true)
            {
                BaseSinglton<VehicleManager>.Instance.ExitTryVehicle();
            }
            SetDriveState(DriveState.Free);
            CurVehicleData.VehicleLight.CloseAlarmLight();
            CurVehicleData.AudioController.StopAlarmSound();
            BaseSinglton<CameraManager>.Instance.CameraFollowDrive.ResetCameraPosToLookVehicle();
        }

        //通过车辆Id获取车辆模型预览，传入开始回调和加载回调。
        public VehicleData GetExhibitionVehicle(int vehicleId, OnStartLoadVehicleHandle startLoadHandle, OnVehicleLoadCompeleteHandle compeleteHandle)
        {

            //隐藏其他的预览车辆
            HideExhibitionVehicle();

            VehicleData vehicleData = null;

            // The callbacks are replaced on every call. On a cache hit neither callback fires.
            // HideExhibitionVehicle has already hidden every preview, and new ones are created
            // hidden, so the caller must show the returned model.
            _onStartLoadVehicleHandle = startLoadHandle;
            _onVehicleLoadCompeleteHandle = compeleteHandle;

            if (TryGetExhibitionVehicle(vehicleId, out vehicleData))
                return vehicleData;

            if (_onStartLoadVehicleHandle != null)
                _onStartLoadVehicleHandle();

            vehicleData = LoadExhibitionVehicle(vehicleId);


            if (_onVehicleLoadCompeleteHandle != null)
                _onVehicleLoadCompeleteHandle();

            return vehicleData;
        }

        //加载预览车辆模型
        private VehicleData LoadExhibitionVehicle(int vehicleId)
        {
            if (DicExhibitionVehicleData.ContainsKey(vehicleId))
                return DicExhibitionVehicleData[vehicleId];

            VehicleData vehicleData = CreateaVehicle(vehicleId);

            vehicleData.InitSettingVehicle(VehicleData.VehicleDataType.ForExhibition);

            DicExhibitionVehicleData.Add(vehicleId, vehicleData);
            return DicExhibitionVehicleData[vehicleId];
        }

        //清理所有预览车辆模型
        public void ClearExhibitionVehicle()
        {
            // Removes the first entry and recurses until the cache is empty, using one recursion
            // level per preview.
            if (DicExhibitionVehicleData.Count > 0)
            {
                VehicleData vehicleData = DicExhibitionVehicleData.Values.First();
                DicExhibitionVehicleData.Remove(vehicleData.VehicleId);
                Object.Destroy(vehicleData.VehicleObj);

                ClearExhibitionVehicle();
            }
        }

        //隐藏所有预览车辆模型
        public void HideExhibitionVehicle()
        {
            foreach (KeyValuePair<int, VehicleData> item in DicExhibitionVehicleData)
            {
                item.Value.SetVisble(false);
            }
        }
        //修理车辆伤害表现
        public void RepairVehicleDamage(int vehicleId)
        {
            if (DicVehicleData.ContainsKey(vehicleId))
            {
                DicVehicleData[vehicleId].VehicleDamage.QuickRepair();
            }
        }

        //尝试刷新当前选中车辆信息
        private void TryRefreshCurVehicleInfo(int vehicleId)
        {
            //如果更改的车辆是当前操控车辆则进行刷新，否则不刷新。
            if (DicVehicleData.ContainsKey(vehicleId))
            {
                // The driving cache normally holds only the current vehicle after a switch. In
                // that case the vehicle is parked, moved to the show point, visually repaired and
                // given its new properties.
                StopCurVehicleToGearP();

                FlameoutCurVehicle();
                PlayerData.Instance.CityConfig.CurVehicleShowPos.SetVehiclePos(_curVehicleData.transform);

                CameraManager.Instance.CameraFollowDrive.ResetCameraPosToLookVehicle();

                _curVehicleData.VehicleDamage.QuickRepair();
                RefreshCurVehicleProperty();
            }                          
        }

        //升级车辆
        public void UpGradeVehicle(int vehicleId, VehiclePropertyType vehiclePropertyType)
        {
            //新手引导
            if (GameConfig.IsCompleteUpgradeGuide != GameConfig.GuideUpgradeState.Finish && GameConfig.IsCompleteUpgradeGuide != GameConfig.GuideUpgradeState.None)
            {
                // The guide step advances according to which property was upgraded: Power leads to
                // Control, Control to Durable, and Durable to Finish. This applies only while the
                // guide is neither Finish nor None.
                switch (vehiclePropertyType)
                {
                    case VehiclePropertyType.Power:
                        PlayerPrefsTools.SetIsCompleteUpgradeGuide (GameConfig.GuideUpgradeState.Control);
                        break;
                    case VehiclePropertyType.Control:
                        PlayerPrefsTools.SetIsCompleteUpgradeGuide(GameConfig.GuideUpgradeState.Durable);
                        break;
                    case VehiclePropertyType.Durable:
                        PlayerPrefsTools.SetIsCompleteUpgradeGuide(GameConfig.GuideUpgradeState.Finish);
                        break;
                }
            }

            SaveDataManager.Instance.UpGradeVehicle(vehicleId, vehiclePropertyType);
            TryRefreshCurVehicleInfo ( vehicleId );
        }

        //修理车辆
        public void RepairVehicle(int vehicleId)
        {
            // The game is paused for the whole repair, and the cargo begin/end calls bracket the
            // vehicle refresh.
            UtilsTools.PauseGame();

            //挪动抹车货物
            CargoTransport.BeginMoveCargo();

            SaveDataManager.Instance.RepairVehicle(vehicleId);
            TryRefreshCurVehicleInfo(vehicleId);

            //挪动抹车货物
            CargoTransport.EndMoveCargo();

            UtilsTools.ResumeGame();
        }

        //熄火当前控制车辆
        public void FlameoutCurVehicle()
        {
            // This undoes LaunchVehicle: engine sound and exhaust stop, but the vehicle itself is
            // not parked.
            _curVehicleData.AudioController.StopVehicleSound();
            _curVehicleData.VehicleEffect.StopTailGas();
        }

        //上电当前控制车辆
        public void LaunchVehicle()
        {
            _curVehicleData.AudioController.PlayVehicleSound();
            _curVehicleData.VehicleEffect.PlayTailGas();
        }

        //保存当前车辆的耐久度信息
        public void SaveCurVehicleDurableInfo()
        {
            if (_curVehicleData != null)
            {
                _curVehicleData.VehicleImpact.SaveDurableInfo();
            }
        }

        //救援当前车辆，将车辆转移到最近的车道
        public void RescueCurVehicle()
        {
            LoadingPoint loadingPoint = BaseDialog<LoadingResDialog>.Instance.PaddingLodingPoint();

            // The vehicle is parked first and then copies the rotation and position of the nearest
            // rescue point. The drive camera is reset to look at it.
            Transform nearlyRescuePos = PlayerData.Instance.CityConfig.FindNearlyRescuePos(CurVehicleData.transform);

            StopCurVehicleToGearP();
            CurVehicleData.transform.rotation = nearlyRescuePos.rotation;
            CurVehicleData.transform.position = nearlyRescuePos.position;

            CameraManager.Instance.CameraFollowDrive.ResetCameraPosToLookVehicle();

            loadingPoint.CompeletePoint();
        }

        /// <summary>
        /// Trial state: the flag is true between ChangeTryVehicle and ExitTryVehicle, and
        /// _currentVehicleId holds the vehicle to return to.
        /// </summary>
        bool _isTryingVehicle = false;
        public bool GetIsTryingVehicle { get { return _isTryingVehicle; } }

        private int _currentVehicleId;

        private int _tryingVehicleId;

        public void TryVehicle(int VehicleId)
        {
            ChangeTryVehicle(VehicleId);
            BaseSinglton<BasketryManager>.Instance.SetBasketry();
        }

        public void ExitTryVehicle()
        {
            _isTryingVehicle = false;
            // The flag is cleared first. The trial vehicle is repaired while it is still current,
            // so its damage visuals are reset too, before switching back to the remembered id.
            RepairVehicle(_tryingVehicleId);
            ChangeOriginalVehicle();
            BaseSinglton<BasketryManager>.Instance.SetBasketry();
        }
    }
}
