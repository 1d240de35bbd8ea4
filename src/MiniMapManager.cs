/*
 * Singleton that owns the minimap camera rig and the registry of map icons. Init loads the rig
 * prefab, binds its four camera wrappers and turns rendering off. SwitchMapMode then enables only
 * the camera for the chosen mode, and the left and right methods cycle through the three driving
 * modes. A separate full-map camera renders into a caller's texture while the global map is open,
 * and that flag also changes the rotation icons use. Icons register and unregister per type, and
 * listeners are told when a type gains its first icon or loses its last.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniMapManager : BaseSinglton<MiniMapManager>
{
	public enum MiniMapMode
	{
		Follow3D,       //跟随3D最小地图模式
		LookDown2D,     //俯视2D最小地图模式
		LookDownFollow2D, //俯视跟随2D最小地图模式
		MiniGame,       //配送小游戏最小地图模式
	}

	public delegate void OnGabolMapIconListChangeEventHandle();
	public event OnGabolMapIconListChangeEventHandle OnMapIconListChangeEvent;


	private const string PREFAB_PATH = "Camera/CameraMap";

	private MiniMap _curMiniMap;
	private GameObject _cameraMapGo;

	private CameraMapFollow _cameraMapFollow;
	private CameraMapLookDown _cameraMapLookDown;
	private CameraMapAll _cameraMapAll;
	private CameraMapShipment _cameraMapShipment;

	private MiniMapMode _curMode;

	/// <summary>
	/// While true, this flag overrides the mode in CurMiniMapIconRotation.
	/// </summary>
	private bool _isOpenGobalMap;

	/// <summary>
	/// Lists are kept when they become empty, which is why GetCurIconlist filters by count.
	/// </summary>
	private Dictionary<MapIconType, List<MapIcon>> _dicMapIcon = new Dictionary<MapIconType, List<MapIcon>>();
	private Dictionary<MapIconType, MapIconContent> _dicMapIconContents = new Dictionary<MapIconType, MapIconContent>();

	public Quaternion CurMiniMapIconRotation
	{
		get
		{
			if (_isOpenGobalMap)
			{
				// LookRotation(-Vector3.up) faces straight down, matching a top-down camera.
				return Quaternion.LookRotation(-Vector3.up);
			}
			else
			{
				switch (_curMode)
				{
					case MiniMapMode.LookDownFollow2D:
						// Icons take the camera's rotation so they turn with a rotating map.
						return _cameraMapLookDown.Camera.transform.rotation;
					case MiniMapMode.Follow3D:
						return _cameraMapFollow.transform.rotation;
					case MiniMapMode.LookDown2D:
						return Quaternion.LookRotation(-Vector3.up);
					default:
						return Quaternion.LookRotation(-Vector3.up);
				}
			}
		}
	}
	public MiniMapMode CurMode { get { return this._curMode; } }
	public bool IsOpenGobalMap { get { return this._isOpenGobalMap; } }

	public override void Init()
	{
		base.Init();

		// Keeps the manager, and the rig created below, alive across scene loads.
		DontDestroyOnLoad(this.gameObject);

		this._dicMapIconContents = UtilsTools.GetMapIconContentsByType();

		this._cameraMapGo = UtilsTools.CreateGameObject(PREFAB_PATH, null);
		this._cameraMapFollow = CameraMapFollow.BuildBind(_cameraMapGo.transform.Find("CameraMapFollow").gameObject);
		this._cameraMapLookDown = CameraMapLookDown.BuildBind(_cameraMapGo.transform.Find("CameraMapLookDown").gameObject);
		this._cameraMapAll = CameraMapAll.BuildBind(_cameraMapGo.transform.Find("CameraMapAll").gameObject);
		this._cameraMapShipment = CameraMapShipment.BuildBind(_cameraMapGo.transform.Find("CameraMapShipment").gameObject);
		// Both the mode cameras and the full-map camera start switched off.
		this.CloseMiniMapRender();
		this.CloseGobelMiniMapRender();
	}

	public override void Build()
	{
		base.Build();
	}

	public void SwitchMapMode(MiniMapMode mode)
	{
		this._curMode = mode;

		// All three mode cameras are shut first so only the selected one ends up rendering; the
		// full-map camera is not touched here.
		this._cameraMapFollow.CloseRender();
		this._cameraMapLookDown.CloseRender();
		this._cameraMapShipment.CloseRender();

		this._cameraMapFollow.SetVisble(false);
		this._cameraMapLookDown.SetVisble(false);
		this._cameraMapShipment.SetVisble(false);

		switch (this._curMode)
		{
			case MiniMapMode.Follow3D:
				this._cameraMapFollow.OpenRender();
				this._cameraMapFollow.SetVisble(true);
				break;
			case MiniMapMode.LookDownFollow2D:
				this._cameraMapLookDown.OpenRender();
				this._cameraMapLookDown.SetFollowRota(true);
				this._cameraMapLookDown.SetVisble(true);
				break;
			case MiniMapMode.LookDown2D:
				this._cameraMapLookDown.OpenRender();
				this._cameraMapLookDown.SetFollowRota(false);
				this._cameraMapLookDown.SetVisble(true);
				break;
			case MiniMapMode.MiniGame:
				this._cameraMapShipment.OpenRender();
				this._cameraMapShipment.SetVisble(true);
				break;
		}
	}

	/// <summary>
	/// Cycles Follow3D, then LookDownFollow2D, then LookDown2D, then back to Follow3D; MiniGame is
	/// not in the cycle, so from it nothing changes.
	/// </summary>
	public void ChangeMiniMapModeRight()
	{
		switch (this._curMode)
		{
			case MiniMapMode.Follow3D:
				this.SwitchMapMode(MiniMapMode.LookDownFollow2D);
				break;
			case MiniMapMode.LookDownFollow2D:
				this.SwitchMapMode(MiniMapMode.LookDown2D);
				break;
			case MiniMapMode.LookDown2D:
				this.SwitchMapMode(MiniMapMode.Follow3D);
				break;
		}
	}

	/// <summary>
	/// The same cycle run in reverse.
	/// </summary>
	public void ChangeMiniMapModeLeft()
	{
		switch (this._curMode)
		{
			case MiniMapMode.Follow3D:
				this.SwitchMapMode(MiniMapMode.LookDown2D);
				break;
			case MiniMapMode.LookDown2D:
				this.SwitchMapMode(MiniMapMode.LookDownFollow2D);
				break;
			case MiniMapMode.LookDownFollow2D:
				this.SwitchMapMode(MiniMapMode.Follow3D);
				break;
		}
	}


	public void SetPlayerTarget(Transform player)
	{
		this._cameraMapFollow.SetFollowTarget(player);
		this._cameraMapLookDown.SetFollowTarget(player);
	}

	public void OpenMiniMapRender()
	{
		this._cameraMapGo.SetActive(true);

		// Reapplies the current mode to restore each camera's render and visibility state after
		// the rig is activated.
		this.SwitchMapMode(this._curMode);
	}

	public void CloseMiniMapRender()
	{
		this._cameraMapGo.SetActive(false);
	}

	public void BindMiniMap(MiniMap miniMap)
	{
		this._curMiniMap = miniMap;
		this._cameraMapAll.transform.position = this._curMiniMap.transform.position;
		// For example, a MapSize of 1000 gives an orthographic size of 500, so the camera spans
		// 1000 units vertically.
		this._cameraMapAll.Camera.orthographicSize = this._curMiniMap.OrthoSize;
	}


	public void SetCurModeRenderTex(RenderTexture tex)
	{
		// In MiniGame mode neither texture is changed.
		switch (this._curMode)
		{
			case MiniMapMode.Follow3D:
				this._cameraMapFollow.Camera.targetTexture = tex;
				// The other camera's target is cleared so only one camera writes to the texture.
				this._cameraMapLookDown.Camera.targetTexture = null;
				break;
			case MiniMapMode.LookDown2D:
			case MiniMapMode.LookDownFollow2D:
				this._cameraMapLookDown.Camera.targetTexture = tex;
				this._cameraMapFollow.Camera.targetTexture = null;
				break;
		}
	}

	public void OpenGobalMiniMapRender(RenderTexture targetRenderTex)
	{
		this._isOpenGobalMap = true;
		this._cameraMapAll.Camera.targetTexture = targetRenderTex;
		this._cameraMapAll.OpenRender();
		this._cameraMapAll.SetVisble(true);
	}

	public void CloseGobelMiniMapRender()
	{
		this._cameraMapAll.SetVisble(false);
		this._cameraMapAll.CloseRender();
		this._isOpenGobalMap = false;
	}

	/// <summary>
	/// Icons are stored per type; the same icon can be added twice, since no membership check is
	/// made.
	/// </summary>
	public void RegisterMapIcon(MapIcon mapIcon)
	{
		if(!this._dicMapIcon.ContainsKey(mapIcon.IconType))
		{
			List<MapIcon> tempList = new List<MapIcon>();
			this._dicMapIcon.Add(mapIcon.IconType,tempList);
			tempList.Add(mapIcon);	
		}
		else
		{
			this._dicMapIcon[mapIcon.IconType].Add(mapIcon);
		}

		// The event fires only when a type gets its first icon, e.g. a second icon of the same
		// type makes the count 2 and raises nothing.
		if(this._dicMapIcon[mapIcon.IconType].Count == 1 && this.OnMapIconListChangeEvent != null)
		{
			this.OnMapIconListChangeEvent.Invoke();
		}
	}

	public void RemoveMapIcon(MapIcon mapIcon)
	{
		if(!this._dicMapIcon.ContainsKey(mapIcon.IconType))
		{
			return;
		}
		this._dicMapIcon[mapIcon.IconType].Remove(mapIcon);

		// Fires whenever the list is empty after the removal, including when the icon was not in
		// it and the list was already empty.
		if(this._dicMapIcon[mapIcon.IconType].Count == 0 && this.OnMapIconListChangeEvent != null)
		{
			this.OnMapIconListChangeEvent.Invoke();
		}
	}

	private bool CheckMapIcon(List<MapIcon> list,MapIcon mapIcon)
	{
		for(int i = 0; i < list.Count;i++)
		{
			if(list[i] == mapIcon)
			{
				return true;
			}
		}
		return false;
	}

	public List<MapIconType> GetCurIconlist()
	{
		List<MapIconType> result = new List<MapIconType>();
		foreach(var item in this._dicMapIcon)
		{
			if(item.Value.Count > 0)
			{
				result.Add(item.Key);
			}
		}
		return result;
	}


	/// <summary>
	/// An unknown type is logged and null is returned, so callers must handle null.
	/// </summary>
	public MapIconContent FindMapIconContent(MapIconType mapIconType)
	{
		if(this._dicMapIconContents.ContainsKey(mapIconType))
		{
			return this._dicMapIconContents[mapIconType];
		}
		else
		{
			Debug.LogError("不存在枚举为：" + mapIconType + "的配置");
			return null;
		}
	}
}
