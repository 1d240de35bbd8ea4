/*
 * Spinning money pickup that sits in the scene with a sphere trigger and is collected when a
 * collider tagged TaskTrigger enters it. A Deploy overload places it and stores a dead handle,
 * SwitchOnCollect shows it and starts a 180 lifetime, and Dead hides it and runs the handle once.
 * When deployed as auto, it also dies by itself once the lifetime runs out.
 */
using UnityEngine;

public delegate void OnCollectPropDeadHandle();

public class CollectMoney : MonoBehaviour {
    /// <summary>
    /// Callback run by Dead. The owner uses it to take the pickup back, and it is cleared after one
    /// call.
    /// </summary>
    OnCollectPropDeadHandle _deadHandle;
    const int FLASH_TIME = 30;//闪光时长
    const float ROTA_SPEED = 100f;//转动速度
    SphereCollider _sphereCollider;

    [SerializeField]
    bool _isOpenCollect;
    float _liftTime;
    /// <summary>
    /// When false, the lifetime countdown never calls Dead, so the pickup stays until it is
    /// collected or closed.
    /// </summary>
    bool _isAuto;

    /// <summary>
    /// Reuses an existing component; Init, which caches the SphereCollider and disables it, runs
    /// only on first attach.
    /// </summary>
    public static CollectMoney BuidBind(GameObject root)
    {
        var com = root.GetComponent<CollectMoney>();
        if (com != null)
        {
            return com;
        }
        com = root.AddComponent<CollectMoney>();
        com.Init();
        return com;
    }

    private void Init()
    {
        _sphereCollider = transform.GetComponent<SphereCollider>();
        CloseTrigger();
    }

	private void Update ()
    {
        if (_isOpenCollect)
        {
            // Spins about its own forward, right and up axes at 100 degrees per second each.
            transform.Rotate(transform.forward * Time.deltaTime * ROTA_SPEED);
            transform.Rotate(transform.right * Time.deltaTime * ROTA_SPEED);
            transform.Rotate(transform.up * Time.deltaTime * ROTA_SPEED);
            _liftTime -= Time.deltaTime;
            if (_liftTime <= FLASH_TIME)
            {
            }
            // Auto pickups expire once the 180 lifetime set by SwitchOnCollect drops below zero.
            if (_liftTime < 0 && _isAuto)
            {
                Dead();
            }
        }
	}

    /// <summary>
    /// 是否开启
    /// </summary>
    /// <param name="isVisble"></param>
    public void SetVisble(bool isVisble)
    {
        // Changes the active state only when it differs from the request.
        if (gameObject.activeSelf != isVisble)
        {
            gameObject.SetActive(isVisble);
        }
    }

    /// <summary>
    /// 打开收集
    /// </summary>
    public void SwitchOnCollect()
    {
        _isOpenCollect = true;
        OpenTrigger();
        SetVisble(true);
        // The lifetime restarts at each switch-on, so a reused pool object gets the full 180
        // again.
        _liftTime = 180f;
    }

    /// <summary>
    /// 关闭收集
    /// </summary>
    public void CloseCollect()
    {
        _isOpenCollect = false;
        CloseTrigger();
        SetVisble(false);
    }

    /// <summary>
    /// 打开触发器
    /// </summary>
    void OpenTrigger()
    {
        _sphereCollider.enabled = true;
    }

    void CloseTrigger()
    {
        _sphereCollider.enabled = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("TaskTrigger"))
        {
            // During the guide, the effect callback drives the novice guide when the flying effect
            // reaches the player, rather than at pickup time.
            if (!GameConfig.IsCompleteGuide)
            {
                BaseSinglton<CollectPropManager>.Instance.PlayCollectEffect(this.transform.position, other.transform,CollectPropType.Money,()=>{ BaseSinglton<NoviceGuideManager>.Instance.DriveGuide(this.transform);});

            }
            else
            {
                BaseSinglton<CollectPropManager>.Instance.PlayCollectEffect(this.transform.position, other.transform, CollectPropType.Money);
            }
            // Grants the money before Dead hands this object back to its owner.
            SaveDataManager.Instance.CollectPropToAddMoney();
            Dead();
        }

    }

    /// <summary>
    /// 部署位置
    /// </summary>
    /// <param name="content"></param>
    /// <param name="deadHandle"></param>
    public void Deploy(CollectPropConfigContent content, OnCollectPropDeadHandle deadHandle)
    {
        _deadHandle = deadHandle;
        // Random offset in a square of half-width Range on x and z. For example, Range 5 at
        // (10,0,20) places it within x 5..15 and z 15..25, at the config's height.
        float x = Random.Range(-content.Range, content.Range);
        float z = Random.Range(-content.Range, content.Range);
        this.transform.position = content.Position + new Vector3(x, 0, z);
        _isAuto = true;
    }

    /// <summary>
    /// 部署位置
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="deadHandle"></param>
    /// <param name="isAuto"></param>
    public void Deploy(Vector3 pos, OnCollectPropDeadHandle deadHandle,bool isAuto = true)
    {
        // Places it exactly at pos; passing isAuto false keeps it from expiring.
        _deadHandle = deadHandle;
        this.transform.position = pos;
        _isAuto = isAuto;
    }

    /// <summary>
    /// 收集
    /// </summary>
    public void Dead()
    {
        CloseCollect();
        if (_deadHandle != null)
        {
            _deadHandle();
        }
        // Clearing the handle stops a second Dead from running the owner's callback again.
        _deadHandle = null;
    }
}
