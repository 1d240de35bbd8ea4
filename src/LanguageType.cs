/*
 * The game's languages. The value + 1 is the language's column in the language table.
 */

/// <summary>
/// 语言类型
/// </summary>
public enum LanguageType
{
    Chinese,
    English,
}
