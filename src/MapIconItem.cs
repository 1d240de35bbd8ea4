/*
 * One row of the global map legend. SetCom looks up the icon config for a map icon type through
 * MiniMapManager and fills in the sprite, its size and the localized name. Init must find the two
 * children before SetCom runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全局地图图例中的一行: 图标和名字
/// </summary>
public class MapIconItem : BaseComponet
{
    private Image _imgIcon;
    private Text _txtName;

    public MapIconItem(UIComType type, Transform father) : base(type, father)
    {
    }

    public override void Init()
    {
        base.Init();
        _imgIcon = ComTran.Find("ImgIcon").GetComponent<Image>();
        _txtName = ComTran.Find("TxtName").GetComponent<Text>();
    }

    public void SetCom(MapIconType mapIconType)
    {
        MapIconContent content = BaseSinglton<MiniMapManager>.Instance.FindMapIconContent(mapIconType);
        if (content == null)
        {
            // For an unknown type, the row keeps whatever icon and text it showed before.
            return;
        }
        _imgIcon.sprite = UITools.LoadSprite(content.IconPath);
        _imgIcon.rectTransform.sizeDelta = new Vector2(content.Width, content.Height);
        _txtName.text = LanguageManager.Instance.GetValue(content.NameId);
    }
}
