/*
 * Keeps the minimap manager's icon registry in step with this object: the icon is registered while
 * enabled and removed both on disable and on destroy.
 */
using UnityEngine;
public class MapIcon : MonoBehaviour
{
    public MapIconType IconType;

    private void OnEnable()
    {
        BaseSinglton<MiniMapManager>.Instance.RegisterMapIcon(this);
    }
    private void OnDisable()
    {
        BaseSinglton<MiniMapManager>.Instance.RemoveMapIcon(this);
    }

    private void OnDestroy()
    {
        BaseSinglton<MiniMapManager>.Instance.RemoveMapIcon(this);
    }
}
