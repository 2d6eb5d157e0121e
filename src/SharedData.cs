/*
 * Keeps one persistent Unity component that holds app-wide flags and values. Session-only values
 * live in private fields, and values that must survive restarts go into PlayerPrefs under fixed
 * keys. Awake registers the first instance as Instance and keeps its object across scene loads. It
 * then fills in the random payload, the build info text and the local-data dictionary, so the
 * local-data methods need Awake to have run. The in-app purchase record is one "id;state" string
 * that GetInAppPurchaseId and GetInAppPurchaseState split apart. The country code and language
 * strings come in through two receiver methods that also raise a matching flag.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class SharedData : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only; later instances leave it pointing at the first one.
    /// </summary>
    public static SharedData Instance = null;

    private bool _isPlatformLogin = false;
    public bool isPlatformLogin { get { return _isPlatformLogin; } set { _isPlatformLogin = value; } }

    private bool _isRestart = false;
    public bool isRestart { get { return _isRestart; } set { _isRestart = value; } }

    private string _nativeLanguage;
    public string nativeLanguage { get { return _nativeLanguage; } set { _nativeLanguage = value; } }

    private bool _isNativeLanguge = false;
    public bool isNativeLanguge { get { return _isNativeLanguge; } set { _isNativeLanguge = value; } }

    private string _currentMCC;
    public string currentMCC { get { return _currentMCC; } set { _currentMCC = value; } }

    private bool _isCurrentMCC = false;
    public bool isCurrentMCC { get { return _isCurrentMCC; } set { _isCurrentMCC = value; } }

    private bool _isGDPRCountry = false;
    public bool isGDPRCountry { get { return _isGDPRCountry; } set { _isGDPRCountry = value; } }

    public bool isOnline
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    private bool _isInApp = false;
    public bool isInApp { get { return _isInApp; } set { _isInApp = value; } }

    public string inAppPurchaseState
    {
        get
        {
            // Stored as "purchaseId;stateValue". With nothing saved, the default formats to
            // "0;-1", which is purchase id 0 with state None.
            return PlayerPrefs.GetString("InApp_Purchase_State", string.Format("{0};{1}", 0, (int)InAppPurchaseState.None));
        }
        set
        {
            PlayerPrefs.SetString("InApp_Purchase_State", value);
        }
    }

    private string _versionInfo;
    public string versionInfo { get { return _versionInfo; } set { _versionInfo = value; } }

    private string _payLoad;
    public string payLoad { get { return _payLoad; } set { _payLoad = value; } }

    /// <summary>
    /// Persisted counter that reads 0 until it is first set.
    /// </summary>
    public int reviewGamePlayCount { get { return PlayerPrefs.GetInt("Review_GamePlayCount", 0); } set { PlayerPrefs.SetInt("Review_GamePlayCount", value); } }

    public bool isReviewOpen
    {
        get
        {
            // Stored as 0 or 1, and any nonzero stored value reads as true; the agreement flags
            // below use the same encoding.
            int _isOpen = PlayerPrefs.GetInt("Review_Open", 0);
            return Convert.ToBoolean(_isOpen);
        }
        set
        {
            PlayerPrefs.SetInt("Review_Open", Convert.ToInt32(value));
        }
    }

    private Dictionary<string, object> _localDatas = null;
    public Dictionary<string, object> localDatas { get { return _localDatas; } set { _localDatas = value; } }

    private bool _isCloudLoad = false;
    public bool isCloudLoad { get { return _isCloudLoad; } set { _isCloudLoad = value; } }

    public bool isGDPRAgreed
    {
        get
        {
            return Convert.ToBoolean(PlayerPrefs.GetInt("GDPRAgreed", 0));
        }
        set
        {
            PlayerPrefs.SetInt("GDPRAgreed", Convert.ToInt32(value));
        }
    }

    public bool isTermsOfUseAgreed
    {
        get
        {
            return Convert.ToBoolean(PlayerPrefs.GetInt("TermsOfUseAgreed", 0));
        }
        set
        {
            PlayerPrefs.SetInt("TermsOfUseAgreed", Convert.ToInt32(value));
        }
    }

    void Awake()
    {
        // Only the first instance becomes Instance and survives scene loads, but any later
        // instance still runs SetSharedData on itself.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        SetSharedData ();
        Firebase.Analytics.FirebaseAnalytics.LogEvent("Test iOS");
    }

    void SetSharedData()
    {
        payLoad = CreatePayLoad();
        // Reads the text of the TextAsset named buildinfo from a Resources folder.
        versionInfo = (Resources.Load("buildinfo") as TextAsset).text;
        localDatas = new Dictionary<string, object>();
    }

    /// <summary>
    /// Inserts or overwrites, so a repeated key replaces the earlier value.
    /// </summary>
    public void SetLocalData(string key, object value)
    {
        if (localDatas.ContainsKey(key))
        {
            localDatas[key] = value;
        }
        else
        {
            localDatas.Add(key, value);
        }
    }

    /// <summary>
    /// Returns null both for a missing key and for a key stored with null, so callers cannot tell
    /// the two apart.
    /// </summary>
    public object GetLocalDataKey(string key)
    {
        if (localDatas.ContainsKey(key))
        {
            return localDatas[key];
        }
        return null;
    }

    public void RemoveLocalDataKey(string key)
    {
        if (localDatas.ContainsKey(key))
        {
            localDatas.Remove(key);
        }
    }

    /// <summary>
    /// Also resets isCloudLoad, so the cloud-load flag and the cached data are cleared together.
    /// </summary>
    public void ClearLocalData() 
    {
        isCloudLoad = false;
        localDatas.Clear();
    }

    string CreatePayLoad()
    {
        StringBuilder sb = new StringBuilder();
        // Ten characters, each from Unity's integer Random.Range, whose upper bound is exclusive,
        // so codes run from 33 through 124 ('!' to '|').
        for (int i = 0; i < 10; i++)
        {
            int ascii = UnityEngine.Random.Range(33, 125);
            sb.Append(Convert.ToChar(ascii));
        }
        return sb.ToString();
    }

    public void iOSMCCReceiver(string mcc)
    {
        Debug.Log("iosMCCReceiver: " + mcc);
        // Stores the code and raises isCurrentMCC, letting readers tell a received value from the
        // initial null.
        currentMCC = mcc;
        isCurrentMCC = true;
    }

    public void iOSLanguage(string lang)
    {
        Debug.Log("iosLanguage : " + lang);
        // Same pattern as the country code: the value first, then isNativeLanguge.
        nativeLanguage = lang;
        isNativeLanguge = true;
    }

    /// <summary>
    /// These numeric values are what follows the ';' in inAppPurchaseState; None is -1 to match the
    /// default record.
    /// </summary>
    public enum InAppPurchaseState
    {
        None = -1,
        PurchaseSuccess = 0,
        SaveSuccess = 1
    }

    public InAppPurchaseState GetInAppPurchaseState()
    {
        // Parses the part after ';' back into the enum; Enum.Parse accepts numeric text, so "5;1"
        // gives SaveSuccess.
        string[] temp = inAppPurchaseState.Split(';');
        return (InAppPurchaseState)Enum.Parse(typeof(InAppPurchaseState), temp[1]);
    }

    public int GetInAppPurchaseId()
    {
        string[] temp = inAppPurchaseState.Split(';');
        // The part before ';' is the purchase id, so "5;1" gives 5 and the default record gives 0.
        return Convert.ToInt32(temp[0]);
    }
}
