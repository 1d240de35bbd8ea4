/*
 * Gives the text of a language id in the current language. The table is the TextAsset
 * Resources/Config/Language (src/Resources/Config/Language.txt): tab-separated, a header row of column names,
 * then one row per id: column 0 the id, column 1 Chinese, column 2 English (column = (int)LanguageType + 1),
 * "\n" in a cell standing for a line break. Rows are read with LanguageContent. The chosen language is kept
 * in PlayerPrefs; the first run picks Chinese on a Chinese system and English otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 多语言管理类
/// </summary>
public class LanguageManager : BaseSinglton<LanguageManager>
{
    public const string LANGUAGE_TABLE_PATH = "Config/Language";
    private const string PREFS_KEY_LANGUAGE = "LanguageType";

    private LanguageType _curLanguageType;
    private Dictionary<int, LanguageContent> _dicLanguageContent = new Dictionary<int, LanguageContent>();

    public LanguageType CurLanguageType
    {
        get { return _curLanguageType; }
    }

    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
        SystemLanguage systemLanguage = Application.systemLanguage;
        bool isChinese = systemLanguage == SystemLanguage.Chinese || systemLanguage == SystemLanguage.ChineseSimplified
            || systemLanguage == SystemLanguage.ChineseTraditional;
        LanguageType defaultType = isChinese ? LanguageType.Chinese : LanguageType.English;
        _curLanguageType = (LanguageType)PlayerPrefs.GetInt(PREFS_KEY_LANGUAGE, (int)defaultType);
        LoadLanguageTable();
    }

    /// <summary>
    /// 切换语言并保存，之后显示的面板使用新语言
    /// </summary>
    public void ChangeLanguageType(LanguageType languageType)
    {
        _curLanguageType = languageType;
        PlayerPrefs.SetInt(PREFS_KEY_LANGUAGE, (int)languageType);
        PlayerPrefs.Save();
        LoadLanguageTable();
    }

    public string GetValue(int id)
    {
        LanguageContent content;
        if (_dicLanguageContent.TryGetValue(id, out content))
        {
            return content.Value;
        }
        Debug.LogError("语言表中没有id:" + id);
        return id.ToString();
    }

    /// <summary>
    /// 取文字并用args替换其中的{0}、{1}...
    /// </summary>
    public string GetValueToFormat(int id, params object[] args)
    {
        return string.Format(GetValue(id), args);
    }

    private void LoadLanguageTable()
    {
        _dicLanguageContent.Clear();
        int column = (int)_curLanguageType + 1;
        string[] rows = Resources.Load<TextAsset>(LANGUAGE_TABLE_PATH).text.Split('\n');
        // 第一行是列名
        for (int i = 1; i < rows.Length; i++)
        {
            string row = rows[i].TrimEnd('\r');
            if (row.Length == 0)
            {
                continue;
            }
            LanguageContent content = new LanguageContent(new List<string>(row.Split('\t')), column);
            _dicLanguageContent[content.Key] = content;
        }
    }
}
