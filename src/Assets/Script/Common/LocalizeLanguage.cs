/// <summary>
/// Thirteen languages, numbered from zero; 日本語 is first and therefore the default value.
/// </summary>
public enum LocalizeLanguage
{
    日本語,
    English,
    韓国語,
    簡体字,
    繁体字,
    Arabic,
    Deutsch,
    France,
    Spanish,
    Hindi,
    Russian,
    Brazilian,
    Italian
}
