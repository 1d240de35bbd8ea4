/*
 * Saved item record: the id is copied from its table row, and Count starts at 0.
 */
using System;

/// <summary>
/// 物品存档
/// </summary>
[Serializable]
public class ItemInfo
{
    public int ItemId;
    public int Count;

    public ItemInfo(ItemContent content)
    {
        ItemId = content.Id;
    }
}
