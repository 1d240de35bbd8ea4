/*
 * Base component for a mission: Init loads its configuration by id and sets the Init state, and
 * subclasses override the start, finish, fail and destroy steps, each empty here.
 */
using UnityEngine;
using CitySimulation;

[System.Serializable]
public class Mission : MonoBehaviour
{

    public MissionContent Content;
    public MissionState CurMissionState;
    public OnExtraTimeHandle OnExtraTime;
    public OnEliteLevelFailHandle OnEliteLevelFail;
    public enum MissionState
    {
        Init,
        Execute,
        Finish,
        Failed,
        Stop,
    }
    public int MissionId
    {
        get
        {
            return Content.Id;
        }
    }

    /// <summary>
    /// Subclasses call this first so Content is loaded before they read it.
    /// </summary>
    protected virtual void Init(int missionId)
    {
        Content = UtilsTools.FindMissionContent(missionId);
        CurMissionState = MissionState.Init;
    }
    public virtual void StartMission()
    {

    }
    public virtual void FinishMission()
    {

    }
    public virtual void FailedMission(bool isTimeOut=true)
    {

    }
    public virtual void DestroyMission()
    {

    }
    
    public delegate void OnEliteLevelFailHandle();
    public delegate void OnExtraTimeHandle();
 
}
