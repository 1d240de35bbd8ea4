/*
 * Drives a pooled pickup effect that flies from a collect point to a player transform, then plays
 * a pickup animation and hides itself. PlayEffect arms it and sets IsUsed, and Update moves it
 * each frame while OpenEffect is set. On arrival Update fires the callback, starts the animation
 * and schedules StopEffect, which clears IsUsed so the owner can hand the instance out again.
 */
using UnityEngine;

public class CollectGetEffect : MonoBehaviour {
    public Animation Anim;
    /// <summary>
    /// Stage of the effect; Update acts only in LerpToPlayer and PlayAnim, and Stop does nothing.
    /// </summary>
    public enum EffecfStage
    {
        Stop,
        LerpToPlayer,
        PlayAnim
    }
    public EffecfStage CueStage;
    public bool OpenEffect;

    const float MOVE_SPEED = 5f;
    public Transform Target;

    private GameObject _fxObj;
    /// <summary>
    /// Distance to Target below which the flight counts as arrived.
    /// </summary>
    const float CHECK_DIS = 1f;

    /// <summary>
    /// True from PlayEffect until StopEffect; the owner hands out only instances where it is false.
    /// </summary>
    public bool IsUsed;

    private string ANIM_GET = "CollectGet";

    /// <summary>
    /// Returns the existing component if present, so Init runs only when the component is added
    /// here. The object needs an Animation and a child named CollectPropHit; otherwise
    /// transform.Find returns null and reading .gameObject throws.
    /// </summary>
    public static CollectGetEffect BuildBind(GameObject obj)
    {
        var com = obj.GetComponent<CollectGetEffect>();
        if (com != null)
        {
            return com;
        }
        com = obj.AddComponent<CollectGetEffect>();
        com.Init();
        return com;
    }

    private void Init()
    {
        Anim = transform.GetComponent<Animation>();
        _fxObj = transform.Find("CollectPropHit").gameObject;
        IsUsed = false;
    }

    /// <summary>
    /// 设置播放参数并打开
    /// </summary>
    /// <param name="CollectPos"></param>
    /// <param name="player"></param>
    public void PlayEffect(Vector3 CollectPos,Transform player, System.Action collectHandle)
    {
        transform.position = CollectPos;
        Target = player;
        this.gameObject.SetActive(true);
        CueStage = EffecfStage.LerpToPlayer;
        OpenEffect = true;
        // Stops any animation left from a previous use, so a reused instance starts again from the
        // flight stage.
        Anim.Stop();
        IsUsed = true;
        _collectHandle = collectHandle;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void StopEffect()
    {
        CueStage = EffecfStage.Stop;
        OpenEffect = false;
        _fxObj.SetActive(false);
        Anim.Stop();
        this.gameObject.SetActive(false);
        IsUsed = false;
    }

    private System.Action _collectHandle;
    /// <summary>
    /// 播放表现
    /// </summary>
    void Update ()
    {
        if (!OpenEffect) return;
        switch (CueStage)
        {
            case EffecfStage.LerpToPlayer:
                if (Target != null)
                {
                    // Slerp with t = deltaTime*5 closes a share of the remaining gap each frame,
                    // about 0.083 at 60 fps, so the motion slows as it nears Target.
                    transform.position = Vector3.Slerp(transform.position, Target.position, Time.deltaTime*MOVE_SPEED);
                    if (Vector3.Distance(transform.position, Target.position) < CHECK_DIS)
                    {
                        if (_collectHandle != null)
                        {
                            _collectHandle();
                        }
                        Anim.Play(ANIM_GET);
                        // Changing the stage here means this arrival block runs once per use, so
                        // the callback and the delayed stop are not repeated.
                        CueStage = EffecfStage.PlayAnim;
                        // Asks TimerManager to run StopEffect after a delay of 3, which resets
                        // IsUsed and frees the instance.
                        TimerManager.Instance.AddDelayInvoke(3, () =>
                        {
                            StopEffect();
                        });
                    }
                }
                break;
            case EffecfStage.PlayAnim:
                // Keeps following the player while the pickup animation plays.
                transform.position = Vector3.Slerp(transform.position, Target.position, Time.deltaTime*MOVE_SPEED);
                break;
        }
    }
}
