/*
 * The game's table type: TelleVan's DataTable plus the named language ids TopMenuItem uses (values are rows
 * of the language table). Being global, it is also what "DataTable" means in files that import TelleVan.
 */

/// <summary>
/// 数据表
/// </summary>
public class DataTable : TelleVan.DataTable
{
    public enum LanguageTextValueId
    {
        ButtonSignIn = 1028007,             //签到按钮
        ButtonUpgradeExchange = 6003002,    //商店标题
        Durable = 1011011,                  //耐久度：{0}%
    }
}
