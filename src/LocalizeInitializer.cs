/*
 * Picks the game's display language once at startup and hands it to DisplayStringManager. A
 * language saved in player prefs wins. Without one, the Android default locale's language code is
 * read and mapped to a language name. If the Java call throws, for example when not on Android,
 * "en" is used instead. Start defers the work to a coroutine that waits one frame, so Setup runs
 * on the frame after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CallbackDefs;
using tangent.tomrun.data;

public class LocalizeInitializer : MonoBehaviour
{

    /// <summary>
    /// Holds a language name such as "Korean" or "English", not a locale code, once Init has run.
    /// </summary>
    public string language { get; set; }

    void Start()
    {
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // Waits one frame before reading prefs, so this runs on the next frame rather than inside
        // Start.
        yield return null;

        if (tangent.tomrun.data.PlayerPrefsManager.Instance.HasKey(tangent.tomrun.constant.PlayerPrefsKey.SELECT_LANGUAGE))
        {
            language = tangent.tomrun.data.PlayerPrefsManager.Instance.GetString(tangent.tomrun.constant.PlayerPrefsKey.SELECT_LANGUAGE);
        }
        else
        {
            language = GetLocalLanguage();
        }

        // The same name is used whether it came from prefs or from the device.
        DisplayStringManager.Instance.Setup(language, true);
    }




    string GetLocalLanguage()
    {
        string language = string.Empty;

        try
        {

            AndroidJavaClass javaClass = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject javaObject = javaClass.CallStatic<AndroidJavaObject>("getDefault");
            // Locale.getLanguage returns only the language part, such as "ko", without a region.
            language = javaObject.Call<string>("getLanguage");
        }
        catch (System.Exception)
        {
            language = "en";
        }

        return GetLanguageByCode(language);
    }

    /// <summary>
    /// Matching ignores case, so "JA" gives "Japanese". Any code without a case, such as "xx",
    /// falls to "English". A null langCode throws at ToLower.
    /// </summary>
    public string GetLanguageByCode(string langCode)
    {
        Debug.Log("langCode : " + langCode.ToLower());
        switch (langCode.ToLower())
        {
            case "ko":
                return "Korean";
            case "en":
                return "English";
            case "ja":
                return "Japanese";
            case "zh-hans":
                return "ChineseSimplified";
            case "zh-hant":
                return "ChineseTraditional";
            case "de":
                return "German";
            case "it":
                return "Italian";
            case "es":
                return "Spanish";
            case "fr":
                return "French";
            case "in": // Locale.getLanguage gives the legacy code for Indonesian
            case "id":
                return "Indonesian";
            case "pt-br":
                return "Portuguese";
            case "vi":
                return "Vietnamese";
            case "tr":
                return "Turkish";
            case "th":
                return "Thai";
            case "ru":
                return "Russian";
            case "hi":
                return "Hindi";

            default:
                return "English";
        }
    }
}
