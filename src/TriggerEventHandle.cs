using UnityEngine;

/// <summary>
/// 触发器事件
/// </summary>
public delegate void TriggerEventHandle(Collider other);
