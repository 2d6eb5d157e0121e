/*
 * Shows a modal about the phone-call permission, in one of two modes. ASK shows the explanation
 * and the OK button. End shows the denied message and the Quit button. The text comes from
 * Application.systemLanguage, not from the language LocalizeInitializer picks. Korean, Japanese,
 * both Chinese scripts, Spanish and Portuguese have their own strings, and every other language
 * gets English. Open activates the object, stores the callback and fills the UI. Close hides it
 * and invokes that callback, so the caller resumes when the popup is dismissed.
 */
using UnityEngine;
using UnityEngine.UI;
using CallbackDefs;

public class PermissionPopup : MonoBehaviour
{
    /// <summary>
    /// End is a display mode, not a count. SetUI checks for it to show the Quit button.
    /// </summary>
    public enum OpenType
    {
        ASK = 0,
        End
    }

    public GameObject i_objPermissionPopup;
    public GameObject i_objButtonType_OK;
    public GameObject i_objButtonType_Quit;

    public Text i_txtTitle;
    public Text i_txtInfo;

    /// <summary>
    /// Replaced on every Open and never cleared. Calling Close twice invokes the same callback
    /// twice, and a null callback makes Close only hide the popup.
    /// </summary>
    System.Action m_callback;

    /// <summary>
    /// Title strings, one per supported language. Each one is paired with an info string and a
    /// denied string below.
    /// </summary>
    const string permissionTitle_kor = "<전화 걸기 및 관리>\n-필수권한-";
    const string permissionTitle_eng = "<Phone Calls and Management>\n\nThis permission is for identifying devices.";
    const string permissionTitle_jpn = "<「電話をかける」と「管理」>\n\n端末を識別するための権限です。";
    const string permissionTitle_chinaHans = "<拨打电话与管理>\n\n识别装置权限。 ";
    const string permissionTitle_chinaHant = "<播打電話與管理>\n\n識別裝置權限。";
    const string permissionTitle_esp = "<Llamadas de Teléfono y su Gestión>\n\nEste permiso es para identificar los dispositivos.";
    const string permissionTitle_por = "<Chamada telefônica e gerenciamento>\n\nEsta permissão é para a identificação de dispositivo.";

    /// <summary>
    /// Body text for the ASK mode.
    /// </summary>
    const string permissionInfo_kor = "단말기를 식별 하기 위한 권한입니다.\r\n포우 런너 : 퍼피 에서는 이 기능을 위해서만 이 권한을 사용합니다.";
    const string permissionInfo_eng = "This permission is for identifying devices.\n\nPaw Runner : Puppy only uses this permission for this purpose.";
    const string permissionInfo_jpn = "Paw Runner : Puppy ではこの機能のためにのみこの権限を使用します。";
    const string permissionInfo_chinaHans = "仅于Paw Runner : Puppy Punch此功能使用此权限。";
    const string permissionInfo_chinaHant = "僅於Paw Runner : Puppy 此功能使用此權限。";
    const string permissionInfo_esp = "Paw Runner : Puppy solo usa este permiso para este propósito.";
    const string permissionInfo_por = "Paw Runner : Puppy só usa essa permissão para esta finalidade.";

    /// <summary>
    /// Body text for any mode other than ASK.
    /// </summary>
    const string permissionDenied_kor = "권한 설정이 취소되었습니다.\n게임 이용을 위해서는 권한 설정이 필요합니다.";
    const string permissionDenied_eng = "Assess setting cancelled.\nIn order to play the game, the necessary assess must be granted.";
    const string permissionDenied_jpn = "査定設定がキャンセルされました。\nゲームをプレイするには、必要な評価が与えられている必要があります。";
    const string permissionDenied_chinaHans = "取消权限设定，\n为使用游戏需设定权限。";
    const string permissionDenied_chinaHant = "取消權限設定，\n為使用遊戲需設定權限。";
    const string permissionDenied_esp = "Cancelado la Configuración de la Evaluación.\nPara jugar al juego, se deben autorizar las evaluaciones necesarias.";
    const string permissionDenied_por = "Configuração de autorização foi cancelado.\nPara jogar o jogo, precisa configurar a autorização.";

    public void Open(PermissionPopup.OpenType openType, System.Action callBack = null)
    {
        this.gameObject.SetActive(true);

        // Logs the mode at error level, so it shows up even in builds that filter out plain logs.
        Debug.LogError(openType.ToString());

        // The callback is stored before SetUI, so a SetUI failure still leaves Close able to
        // report back.
        m_callback = callBack;
        SetUI(openType);
    }


    public void Close()
    {
        this.gameObject.SetActive(false);

        if (m_callback != null)
        {
            m_callback();
        }

    }

    void SetUI(PermissionPopup.OpenType openType)
    {
        string title = string.Empty;
        string info = string.Empty;
        string permissionDenied = string.Empty;

        // The three strings are always chosen together from one language, so title and body never
        // mix languages.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                title = permissionTitle_kor;
                info = permissionInfo_kor;
                permissionDenied = permissionDenied_kor;
                break;
            case SystemLanguage.Japanese:
                title = permissionTitle_jpn;
                info = permissionInfo_jpn;
                permissionDenied = permissionDenied_jpn;
                break;
            case SystemLanguage.ChineseSimplified:
                title = permissionTitle_chinaHans;
                info = permissionInfo_chinaHans;
                permissionDenied = permissionDenied_chinaHans;
                break;
            case SystemLanguage.ChineseTraditional:
                title = permissionTitle_chinaHant;
                info = permissionInfo_chinaHant;
                permissionDenied = permissionDenied_chinaHant;
                break;
            case SystemLanguage.Spanish:
                title = permissionTitle_esp;
                info = permissionInfo_esp;
                permissionDenied = permissionDenied_esp;
                break;
            case SystemLanguage.Portuguese:
                title = permissionTitle_por;
                info = permissionInfo_por;
                permissionDenied = permissionDenied_por;
                break;
            default:
                title = permissionTitle_eng;
                info = permissionInfo_eng;
                permissionDenied = permissionDenied_eng;
                break;
        }

        i_txtTitle.text = title;
        // Any value other than ASK gets the denied text, but only End turns the Quit button on.
        if (openType == PermissionPopup.OpenType.ASK)
        {
            i_txtInfo.text = info;
        }
        else
        {
            i_txtInfo.text = permissionDenied;
        }

        Debug.LogError(i_txtInfo.text + " / " + openType.ToString());


        // ASK and End are exclusive, so at most one button shows. A value that is neither hides
        // both.
        i_objButtonType_OK.SetActive(openType == PermissionPopup.OpenType.ASK);
        i_objButtonType_Quit.SetActive(openType == PermissionPopup.OpenType.End);
    }

    /// <summary>
    /// OK only closes. The decision is left to the callback passed to Open.
    /// </summary>
    public void OnClick_OK()
    {
        Close();
    }

}
