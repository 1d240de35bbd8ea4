/*
 * Persistent singleton for session player state: the bound city config and the current task id,
 * plus pass-through reads of drive state, money item and task info from other managers. Pause and
 * failure counters live in PlayerPrefs, are saved right after each change, and are set back to
 * zero when the application quits.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    #region singleton method

    private static PlayerData _instance;
    private static readonly object _lock = new object();

    /// <summary>
    /// On first access this creates a host GameObject kept across scene loads; the lock with a
    /// second null check stops two threads from both creating one.
    /// </summary>
    public static PlayerData Instance {
        get
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        GameObject go = new GameObject("(Singleton)PlayerDataManager");
                        DontDestroyOnLoad(go);
                        _instance = go.AddComponent<PlayerData>();
                        _instance.Init();
                    }
                }
            }
            return _instance;
        }
    }

    #endregion

    private void Init()
    {
        DontDestroyOnLoad( this.gameObject );
    }

    private CityConfig _cityConfig;
    public CityConfig CityConfig
    {
        get
        {
            return _cityConfig;
        }
    }

    public void BindCityConfig( CityConfig cityConfig )
    {
        _cityConfig = cityConfig;
    }

    public DriveState CurDriveState
    {
        get
        {
            return CitySimulation.VehicleManager.Instance.CurDriveState;
        }
    }

    public ItemInfo MoneyItemInfo
    {
        get
        {
            // Looks up a fixed item id through SaveDataManager on every read; nothing is cached
            // here.
            return SaveDataManager.Instance.GetItemInfo( 1001001 );
        }
    }

    private int _curTaskId;
    public int CurTaskId
    {
        get
        {
            return _curTaskId;
        }
    }

    public void SetCurTask( int taskId )
    {
        _curTaskId = taskId;
    }

    public TaskInfo CurTaskInfo
    {
        get
        {
            // Resolves against the id that SetCurTask stored last; before any call, the id is the
            // int default of 0.
            return SaveDataManager.Instance.GetTaskInfo(_curTaskId);
        }
    }

    /// <summary>
    /// Both counters are zeroed on a normal exit, so they count only within one run of the
    /// application.
    /// </summary>
    private void OnApplicationQuit()
    {
        RefreshPauseCount();
        RefreshFailedCount();
    }
    
    public int GetPauseCount()
    {
        return PlayerPrefs.GetInt("PauseCount", 0);
    }
    
    public void RefreshPauseCount()
    {
        PlayerPrefs.SetInt("PauseCount", 0);
        PlayerPrefs.Save();
    }
    
    public void AddPauseCount()
    {
        // Read, increment, write: with no stored value the read returns 0, so the first call
        // stores 1 and saves immediately.
        int pauseCount = GetPauseCount();
        pauseCount++;
        PlayerPrefs.SetInt("PauseCount", pauseCount);
        PlayerPrefs.Save();
    }
    
    public int GetFailedCount()
    {
        return PlayerPrefs.GetInt("FailedCount", 0);
    }
    
    public void RefreshFailedCount()
    {
        PlayerPrefs.SetInt("FailedCount", 0);
        PlayerPrefs.Save();
    }
    
    public void AddFailedCount()
    {
        int failedCount = GetFailedCount();
        failedCount++;
        PlayerPrefs.SetInt("FailedCount", failedCount);
        PlayerPrefs.Save();
    }
}
