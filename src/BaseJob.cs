/*
 * Abstract base for jobs that live on a GameObject. Subclasses implement the deploy, start,
 * finish, fail and break-off steps, while listeners subscribe through three public delegate fields
 * that the Invoke helpers fire only when they are non-null.
 */
using CitySimulation;
using UnityEngine;

[System.Serializable]
public abstract class BaseJob : MonoBehaviour
{
	public delegate void OnJobEventHandle();
	/// <summary>
	/// These are plain delegate fields rather than events, so any holder can assign, replace or
	/// invoke them directly.
	/// </summary>
	public OnJobEventHandle OnJobStartEvent;
	public OnJobEventHandle OnJobFailedEvent;
	public OnJobEventHandle OnJobFinishEvent;


	public JobType JobType;

	public abstract void DeployJob();

	public abstract void StartJob();

	public abstract void FinishJob();

	public abstract void FailedJob();

	public abstract void BreakOffJob();

	public void InvokeOnJobStartHandle()
	{
		if (this.OnJobStartEvent != null)
		{
			this.OnJobStartEvent.Invoke();
		}
	}

	public void InvokeOnJobFailedHandle()
	{
		if (this.OnJobFailedEvent != null)
		{
			this.OnJobFailedEvent.Invoke();
		}
	}

	public void InvokeOnFinishHandle()
	{
		if (this.OnJobFinishEvent != null)
		{
			this.OnJobFinishEvent.Invoke();
		}
	}

	public void RemoveAllEvent()
	{
		this.OnJobStartEvent = null;
		this.OnJobFailedEvent = null;
		this.OnJobFinishEvent = null;
	}

	/// <summary>
	/// Subscribers are dropped first; Destroy then removes the whole host GameObject, not only this
	/// component.
	/// </summary>
	public virtual void DestroyJob()
	{
		this.RemoveAllEvent();
        Destroy(this.gameObject);
	}
}
