/*
 * Contract for an analytics service: level start, fail and finish, and events with optional string
 * attributes.
 */
using System.Collections.Generic;

/// <summary>
/// 统计服务接口
/// </summary>
public interface IStat
{
    void StartLevel(string level);
    void FailLevel(string level);
    void FinishLevel(string level);
    void Event(string eventId);
    void Event(string eventId, Dictionary<string, string> attributes);
}
