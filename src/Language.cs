/// <summary>
/// Two interface languages, named by their two-letter codes: Russian and English.
/// </summary>
public enum Language
{
    ru,
    en
}
