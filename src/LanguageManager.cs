/*
 * Holds the chosen language and two string tables behind a static instance that is looked up on
 * demand. On start it restores the choice saved under "Lang" (0 for Russian, 1 for English). With
 * nothing saved, it picks Russian only for a Russian system language and saves that. Every change
 * raises the static EventNewLanguage so subscribed texts refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    private static LanguageManager _instanse;

    public Language currentLanguage;

    public List<string> listRussian;
    public List<string> listEnglish;

    public static LanguageManager singlton
    {
        get
        {
            if (_instanse == null) { _instanse = FindObjectOfType<LanguageManager>(); }
            return _instanse;
        }
    }

    public delegate void languageDelegate();
    /// <summary>
    /// LanguageText subscribes in Start and unsubscribes in OnDestroy.
    /// </summary>
    public static event languageDelegate EventNewLanguage;

    void Awake()
    {
        _instanse = this;
    }

    void Start()
    {
        LoadParametr();
    }

    void LoadParametr()
    {
        if (PlayerPrefs.HasKey("Lang"))
        {
            int i = PlayerPrefs.GetInt("Lang");

            // A saved value other than 0 or 1 keeps the language set in the Inspector.
            if (i == 0) { currentLanguage = Language.ru; }
            if (i == 1) { currentLanguage = Language.en; }

            if (EventNewLanguage != null) { EventNewLanguage(); }
        }
        else
        {
            currentLanguage = (Application.systemLanguage == SystemLanguage.Russian) ? Language.ru : Language.en;
            SetNewParametr(currentLanguage);
        }
    }

    public void SetNewParametr(Language language)
    {
        currentLanguage = language;

        int i = 0;
        switch (language)
        {
            case Language.ru:
                i = 0;
                break;
            case Language.en:
                i = 1;
                break;
        }
        PlayerPrefs.SetInt("Lang", i);

        if (EventNewLanguage != null) { EventNewLanguage(); }
    }

    public List<string> CurrentListLanguage()
    {
        switch (currentLanguage)
        {
            case Language.ru:
                return listRussian;
            case Language.en:
                return listEnglish;
            default:
                // Any language without a table here gets null.
                return null;
        }
    }
}
