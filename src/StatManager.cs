/*
 * Forwards level start, fail and finish events and custom events to every registered IStat. Calls
 * go through one shared instance, made on first access, and reach the services in the order they
 * were added.
 */
using System.Collections.Generic;

public class StatManager
{
	private static StatManager _instance;
	private List<IStat> _statList = new List<IStat>();
	
	public static StatManager instance
	{
		get
		{
			if (_instance == null)
				_instance = new StatManager();
			
			return _instance;
		}
	}
	
	public void Add(IStat stat)
	{
		// The Contains check keeps each service registered once, so it gets each event once.
		// Services can't be removed.
		if (!_statList.Contains(stat))
		{
			_statList.Add(stat);
		}
	}
	
	public void StartLevel(string level)
	{
		for (int i = 0; i < _statList.Count; ++i)
		{
			_statList[i].StartLevel(level);
		}
	}
	
	public void FailLevel(string level)
	{
		for (int i = 0; i < _statList.Count; ++i)
		{
			_statList[i].FailLevel(level);
		}
	}
	
	public void FinishLevel(string level)
	{
		for (int i = 0; i < _statList.Count; ++i)
		{
			_statList[i].FinishLevel(level);
		}
	}
	
	public void Event(string eventId)
	{
		for (int i = 0; i < _statList.Count; ++i)
		{
			_statList[i].Event(eventId);
		}
	}
	
	public void Event(string eventId, Dictionary<string, string> attributes)
	{
		for (int i = 0; i < _statList.Count; ++i)
		{
			_statList[i].Event(eventId, attributes);
		}
	}
}
