using UnityEngine;

/// <summary>
/// 引导点击提示 (高亮"点这里"), 引导剧情结束后才显示
/// </summary>
public class GuideClickItem : BaseComponet
{
    public GuideClickItem(UIComType type, Transform father) : base(type, father)
    {
    }

    public override void Init()
    {
        base.Init();
        //先隐藏, 由引导步骤SetVisble(true)显示
        SetVisble(false);
    }
}
