using UnityEngine;
using System.Collections;

public class TestUI : MonoBehaviour
{
    private float _timeInterval;
    private bool _isStart;


    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            GuideExplainContent content = UtilsTools.FindGuideExplainContent(1001);
            BaseDialog<GuideExplainDialog>.Instance.ShowGuideExplain(content, delegate ()
            {
                Debug.Log("完成引导提示，回调！！");
            });
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
#if MAP_LOGIC_1 || MAP_LOGIC_2 || MAP_LOGIC_2_5D
            Coroutine coroutine = TimerManager.Instance.StartCoroutine(TestBreak());
            TimerManager.Instance.AddDelayInvoke(1, delegate ()
            {
                TimerManager.Instance.StopCoroutine(coroutine);
            });
#endif
        }
    }

    IEnumerator TestBreak()
    {
        yield return new WaitForSeconds(2);
        Debug.Log("10S");
    }

    void AddOtherTips()
    {
        BaseDialog<GetBonusDialog>.Instance.PaddingTips("物品x", UtilsTools.MoneyIconPath, 10, "第x", "xxxxxxx", delegate ()
        {
            Debug.Log("回调x");
        });
    }
}
