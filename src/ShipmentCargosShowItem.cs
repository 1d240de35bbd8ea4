/*
 * Tracks cargo delivered to a drop zone against a required count for each of five cargo types. The
 * types are indexed by CargoType and matched by position to the first five children of ComTran,
 * each holding a required and a current Text. The full constructor sets the required counts,
 * records per-type visibility, and recounts cargo already in the shared
 * CargoTransport.transPortCargos list by name. IncOrDecCurrentCargoShow keeps that list and the
 * counts in step as cargo enters or leaves, recycles surplus cargo after a second, and fires
 * throwCargoSuccHandle when every requirement still holds a second after being met. SettleCargos
 * converts the counts to gold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 投掷货物展示Item
/// 需要投掷的货物
/// </summary>
public class ShipmentCargosShowItem : BaseComponet
{
    // 需要投弹资源类型
    public struct NeedCargoType
    {
        public bool Cargo_BigBox;  // 大箱子
        public bool Cargo_SmallBox;    // 小箱子
        public bool Cargo_RedOilDrum;  // 红桶
        public bool Cargo_WhiteOilDrum;    // 白桶
        public bool Cargo_Wood;    // 木材
    }

    // 货物资源类型
    public enum CargoType
    {
        /// <summary>
        /// Enum values double as array indices and child indices, so their order must match the
        /// five-slot arrays and the child order under ComTran.
        /// </summary>
        Cargo_BigBox = 0,
        Cargo_SmallBox,
        Cargo_RedOilDrum,
        Cargo_WhiteOilDrum,
        Cargo_Wood,
    }

    private int[] _currentCargoNums = new int[5];

    // 需求的货物数，在创建时需要传入
    private int[] _needCargoNums;

    /// <summary>
    /// Filled by CargoShow with Add, which throws on an existing key; the constructor clears it
    /// first so each type is added once.
    /// </summary>
    public Dictionary<CargoType, bool> WhichCargoShow = new Dictionary<CargoType, bool>();

    private Text[] _needCargoShow = new Text[5];
    private Text[] _currentCargoShow = new Text[5];
    private Image _imgicon;

    public delegate void ThrowCargoSuccDelegate();
    public ThrowCargoSuccDelegate throwCargoSuccHandle;

    public delegate void CargoShowDelegate();
    private CargoShowDelegate CargoShowHandle;

    public NeedCargoType _needCargo;

    public ShipmentCargosShowItem(UIComType type, Transform father) : base(type, father)
    {
    }

    public ShipmentCargosShowItem(UIComType type, Transform father, int[] cargoNums, CargoShowDelegate CargoShowHandle = null) : base(type, father)
    {
        this.CargoShowHandle = CargoShowHandle;

        _needCargoNums = cargoNums;

        // A null array means nothing is required: the requirements become zeros, and the texts and
        // WhichCargoShow are left untouched.
        if (_needCargoNums == null)
        {
            _needCargoNums = new int[5];
        }
        else
        {
            WhichCargoShow.Clear();

            for (int i = 0; i < 5; ++i)
            {
                // The required count is shown with a slash, e.g. a need of 3 gives "/3", placed
                // after the current count.
                _needCargoShow[i].text = "/" + _needCargoNums[i];
                _currentCargoShow[i].text = "0";

                if (_needCargoNums[i] > 0)
                {
                    ComTran.GetChild(i).gameObject.SetActive(true);
                    // 货物显示
                    CargoShow(i, true);
                }
                else
                {
                    ComTran.GetChild(i).gameObject.SetActive(false);
                    // 货物不显示
                    CargoShow(i, false);
                }
            }
        }

        // Counts restart at zero and are rebuilt from the shared list, so cargo delivered before
        // this item was created is still counted.
        _currentCargoNums = new int[5];

        // 根据需投掷的物资，重新接受投掷的箱子
        if (CargoTransport.transPortCargos.Count > 0)
        {
            foreach (var item in CargoTransport.transPortCargos)
            {
                // Matching is by substring of the object name, and the checks are independent, so
                // a name containing several type names counts once for each.
                if (item.name.Contains(CargoType.Cargo_BigBox.ToString()))
                {
                    HaveCargoCount(CargoType.Cargo_BigBox);
                }

                if (item.name.Contains(CargoType.Cargo_SmallBox.ToString()))
                {
                    HaveCargoCount(CargoType.Cargo_SmallBox);
                }

                if (item.name.Contains(CargoType.Cargo_RedOilDrum.ToString()))
                {
                    HaveCargoCount(CargoType.Cargo_RedOilDrum);
                }

                if (item.name.Contains(CargoType.Cargo_WhiteOilDrum.ToString()))
                {
                    HaveCargoCount(CargoType.Cargo_WhiteOilDrum);
                }

                if (item.name.Contains(CargoType.Cargo_Wood.ToString()))
                {
                    HaveCargoCount(CargoType.Cargo_Wood);
                }
            }
        }

        // Overwrites the "0" placeholders written above with the recounted values.
        for (int i = 0; i < 5; ++i)
        {
            _currentCargoShow[i].text = _currentCargoNums[i] + "";
        }
    }

    // 记录货物是否显示
    private void CargoShow(int cargoIndex, bool isShow)
    {
        CargoType cargoType = (CargoType)cargoIndex;
        WhichCargoShow.Add(cargoType, isShow);
    }

    /// <summary>
    /// Fires the optional delegate passed to the constructor; nothing happens when none was given.
    /// </summary>
    public void CargoShowHandleInvoke()
    {
        if (CargoShowHandle != null)
        {
            CargoShowHandle();
        }
    }

    public override void Init()
    {
        base.Init();

        // Child i must hold its required Text at child 0 and its current Text at child 1.
        _imgicon = ComTran.GetComponent<Image>();
        for (int i = 0; i < 5; ++i)
        {
            _needCargoShow[i] = ComTran.GetChild(i).GetChild(0).GetComponent<Text>();
            _currentCargoShow[i] = ComTran.GetChild(i).GetChild(1).GetComponent<Text>();
        }
    }

    public override void Recycle()
    {
        base.Recycle();
    }

    // 设置所有展示
    public void SetAllNeedCargoShow(int[] cargoNums)
    {
        // Replaces the requirements and shows plain numbers, without the slash prefix the
        // constructor uses.
        _needCargoNums = cargoNums;
        for (int i = 0; i < 5; ++i)
        {
            _needCargoShow[i].text = _needCargoNums[i] + "";
        }
    }

    public void HaveCargoCount(CargoType cargoType)
    {
        int _cargoType = (int)cargoType;
        // Unlike the trigger path, this increment has no upper bound, so recounted cargo can
        // exceed the requirement.
        _currentCargoNums[_cargoType]++;
    }

    /// <summary>
    /// 物体进入触发器或退出触发器刷新货物展示
    /// </summary>
    /// <param name="colliderTrans"></param>
    public IEnumerator IncOrDecCurrentCargoShow(Transform colliderTrans, CargoType cargoType, bool isInc)
    {
        int _cargoType = (int)cargoType;
        if (isInc)
        {
            // Entry counts only up to the requirement; surplus cargo is not added to the shared
            // list and is recycled after one second instead.
            if (_currentCargoNums[_cargoType] < _needCargoNums[_cargoType])
            {
                _currentCargoNums[_cargoType]++;
                CargoTransport.transPortCargos.Add(colliderTrans.gameObject);
            }
            else
            {
                // 拖出任务需求的物品停留超过一秒销毁
                TimerManager.Instance.StartCoroutineInvoke(DestroyNonTaskCargo(colliderTrans));
            }
        }
        else
        {
            // Exit decrements only if the object was in the shared list, so surplus cargo leaving
            // the zone does not lower the count.
            if (CargoTransport.transPortCargos.Remove(colliderTrans.gameObject))
            {
                _currentCargoNums[_cargoType]--;
            }
        }
        _currentCargoShow[_cargoType].text = _currentCargoNums[_cargoType] + "";

        // Success needs every type at or above its need, e.g. needs {2,0,0,0,0} with counts
        // {2,0,0,0,0} succeed, while counts {1,0,0,0,0} do not.
        bool succ = true;
        for (int i = 0; i < 5; ++i)
        {
            if (_currentCargoNums[i] < _needCargoNums[i])
            {
                succ = false;
                break;
            }
        }

        if (succ)
        {
            // Re-checks after the delay, so cargo that left during the wait cancels the success.
            yield return new WaitForSeconds(1.0f); //延迟1秒

            bool confirm = true;
            for (int i = 0; i < 5; ++i)
            {
                if (_currentCargoNums[i] < _needCargoNums[i])
                    confirm = false;
            }
            if (confirm)
            {
                if (throwCargoSuccHandle != null)
                {
                    throwCargoSuccHandle();
                }

                // After firing, ShipmentDialog is asked to remove the success handler.
                BaseDialog<ShipmentDialog>.Instance.RemoveThrowCargoSuccHandle();
            }
        }
    }



    // 货物结算
    public int SettleCargos()
    {
        // Gold per item: big box 12, small box 5, red drum 9, white drum 7, wood 20; e.g. 2 big
        // boxes and 1 wood give 2*12 + 1*20 = 44.
        int allGold = 0;

        for (int i = 0; i < 5; ++i)
        {
            switch ((CargoType)i)
            {
                case CargoType.Cargo_BigBox:
                    allGold += _currentCargoNums[i] * 12;
                    break;
                case CargoType.Cargo_SmallBox:
                    allGold += _currentCargoNums[i] * 5;
                    break;
                case CargoType.Cargo_RedOilDrum:
                    allGold += _currentCargoNums[i] * 9;
                    break;
                case CargoType.Cargo_WhiteOilDrum:
                    allGold += _currentCargoNums[i] * 7;
                    break;
                case CargoType.Cargo_Wood:
                    allGold += _currentCargoNums[i] * 20;
                    break;
                default:
                    break;
            }
        }

        return allGold;
    }

    /// <summary>
    /// 在触发器外销毁
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    private IEnumerator DestroyNonTaskCargo(Transform trans)
    {
        yield return new WaitForSeconds(1.0f); //延迟1秒
        // After the one-second wait, the CargoSpot on the object handles its own recycling.
        trans.GetComponent<CargoSpot>().onCargoRecycleHandle();
    }
}
