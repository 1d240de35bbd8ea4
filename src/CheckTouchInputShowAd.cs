/*
 * Survives scene loads and runs three checks each frame. An idle timer is reset by any touch and
 * wraps to 0 every 30 seconds. Elapsed play time is counted until it passes 1860 seconds. Escape
 * must be pressed twice to exit. OnEventTimeRange turns elapsed time into one of eight bucket
 * names and publishes it through the static GameTime. Start disables the component, so Update does
 * nothing until something enables it again.
 */
using UnityEngine;

public class CheckTouchInputShowAd : MonoBehaviour
{

    /// <summary>
    /// Static, so any class can read the latest bucket name without a reference to this component.
    /// </summary>
    public static string GameTime;
    private float _intervalExitTime = 0;

    // 1.检测玩家操作时间
    private const int CHECK_SHOW_AD_TIME = 30; // 检测玩家最大超时时间
    private float _curCheckTime = 0; //当前检测等待时间

    // 2.检测游戏进行时间
    private float _eventTime = 0f;
    private const string GameTime3S = "GameTime3S";
    private const float GAME_TIME_3S = 3f;
    private const string GameTime10S = "GameTime10S";
    private const float GAME_TIME_10S = 10f;
    private const string GameTime30S = "GameTime30S";
    private const float GAME_TIME_30S = 30f;
    private const string GameTime60S = "GameTime60S";
    private const float GAME_TIME_60S = 60f;
    private const string GameTime3M = "GameTime3M";
    private const float GAME_TIME_3M = 180f;
    private const string GameTime10M = "GameTime10M";
    private const float GAME_TIME_10M = 600f;
    private const string GameTime30M = "GameTime30M";
    private const float GAME_TIME_30M = 1800;
    private const string GameTimeM30M = "GameTimeM30M";


    //3.退出
    private bool _isFirstExit = true;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 初始化方法
    /// </summary>
    private void Start()
    {
        enabled = false;
        _curCheckTime = 0;
        _eventTime = 0;
    }

    /// <summary>
    /// 退出检测
    /// </summary>
    private void ExitGame()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("input esc");
            // The first Escape only shows a toast and arms the exit. A second press while armed
            // opens the exit prompt and disarms it.
            if (_isFirstExit)
            {
                LorroFenAdManager.Instance.ShowToast("再按一次返回键离开游戏");
                _isFirstExit = false;
            }
            else
            {
                LorroFenAdManager.Instance.ShowExit();
                _isFirstExit = true;
                _intervalExitTime = 0;
            }
        }

        // The armed state lasts 5 seconds. For example, presses 6 s apart each count as a first
        // press.
        if (!_isFirstExit)
        {
            _intervalExitTime += Time.deltaTime;
            if (_intervalExitTime > 5)
            {
                _isFirstExit = true;
                _intervalExitTime = 0;
            }
        }
    }

    /// <summary>
    /// 检测游戏进行时间范围
    /// </summary>
    private void OnEventTimeRange()
    {
        // Bounds are checked in rising order with strict less-than. So 45 s gives GameTime60S,
        // exactly 180 s gives GameTime10M, and 1800 s or more gives GameTimeM30M.
        if (_eventTime < GAME_TIME_3S)
        {
            GameTime = GameTime3S;
        }
        else if (_eventTime < GAME_TIME_10S)
        {
            GameTime = GameTime10S;
        }
        else if (_eventTime < GAME_TIME_30S)
        {
            GameTime = GameTime30S;
        }
        else if (_eventTime < GAME_TIME_60S)
        {
            GameTime = GameTime60S;
        }
        else if (_eventTime < GAME_TIME_3M)
        {
            GameTime = GameTime3M;
        }
        else if (_eventTime < GAME_TIME_10M)
        {
            GameTime = GameTime10M;
        }
        else if (_eventTime < GAME_TIME_30M)
        {
            GameTime = GameTime30M;
        }
        else
        {
            GameTime = GameTimeM30M;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        //重置等待时间
        if (Input.touchCount > 0)
        {
            _curCheckTime = 0;
        }
        
        _curCheckTime += Time.deltaTime;
        // The 30 s idle window starts over when it is reached.
        if (_curCheckTime >= CHECK_SHOW_AD_TIME)
        {
            _curCheckTime = 0;
        }

        // Counting stops once past 1860 s. That is already beyond the last bucket bound of 1800 s,
        // so the bucket no longer changes.
        if (_eventTime < 1860f) 
        {
            _eventTime += Time.deltaTime;// 游戏进行时间
        }

        ExitGame();
    }
}
