/*
 * Holds two parameterless events on a singleton so one part of the game can raise them and every
 * subscriber runs; each Invoke method does nothing when no handler is attached.
 */
using UnityEngine;

public class BroadcastMessageManager : BaseSinglton<BroadcastMessageManager>
{
    public delegate void VoidMessageEventHandle();
    public event VoidMessageEventHandle TestEvent;
    public event VoidMessageEventHandle WearSafyBeltEvent;
    public override void Init()
    {

    }

    public override void Build()
    {

    }

    public void InvokeTestEvent()
    {
        if (TestEvent != null)
        {
            TestEvent();
        }
    }

    public void InvokeWearSafyBeltEvent()
    {
        if (WearSafyBeltEvent != null)
        {
            WearSafyBeltEvent();
        }
    }
   

    
    

}
