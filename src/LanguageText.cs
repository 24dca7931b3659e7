/*
 * Shows entry numStroki of the current language table in this Text and refreshes it on every
 * language change; an index past the table's end only logs a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageText : MonoBehaviour
{
    private Text txt;

    public int numStroki;

    void Start()
    {
        LanguageManager.EventNewLanguage += UpdateText;

        txt = GetComponent<Text>();

        UpdateText();
    }

    void UpdateText()
    {
        if (numStroki < LanguageManager.singlton.CurrentListLanguage().Count)
        {
            txt.text = LanguageManager.singlton.CurrentListLanguage()[numStroki];
        }
        else
        {
            Debug.Log("error numStroki");
        }
    }

    /// <summary>
    /// Keeps the static event from calling a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        LanguageManager.EventNewLanguage -= UpdateText;
    }
}
