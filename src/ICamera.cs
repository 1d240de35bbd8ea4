/*
 * Contract for a camera wrapper: its Camera, rendering on and off, and visibility.
 */
using UnityEngine;

/// <summary>
/// 相机接口
/// </summary>
public interface ICamera
{
    Camera Camera { get; }
    void OpenRender();
    void CloseRender();
    void SetVisble(bool isVisble);
}
