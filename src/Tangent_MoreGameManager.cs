using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Tangent_MoreGameManager : UIMoreGameIcon_UGUI, tangent.tomrun.ui.BackButtonHandler.IBackButtonReceiver
{
    #region Info
    [System.Serializable]
    public class JsonDataInfo
    {
        public string DENY_APPID;
        public int RATE;
        public string BG_IMG_URL_ROW;
        public string BG_IMG_URL_COL;
        public string GOTIT_IMG_URL;
        public string ICONBACK_IMG_URL;
        public string MORE_IMG_URL;
        public string START_IMG_URL;
        public string X_IMG_URL;
        public List<Tangent_MoreGameIcon.PackageInfo> PACKAGE = new List<Tangent_MoreGameIcon.PackageInfo>();
    }
    public JsonDataInfo jsonDataInfo;
    #endregion

    private const string InfoFileName = "DnImage";
    private string JSON_DATA_URL = "https://cdn.example/new_morelist/arcade/morelist.json";
    private const string AOSID = "com.velrovo.puppy";
    private const string IOSID = "YOUR_IOS_APP_ID";  

    public List<Tangent_MoreGameIcon> gameIconInfos = new List<Tangent_MoreGameIcon>();

    public enum Key
    {
        BG_IMG_URL_ROW,
        BG_IMG_URL_COL,
        GOTIT_IMG_URL,
        ICONBACK_IMG_URL,
        MORE_IMG_URL,
        START_IMG_URL,
        X_IMG_URL,
    }

    public Dictionary<string, Texture2D> textureBG = new Dictionary<string, Texture2D>();
    private Dictionary<string, string> bgURL = new Dictionary<string, string>();

    public delegate void FailProcessHandler();
    public static FailProcessHandler failProcessHandler;

    public delegate void LoadStepProcessHandler();
    public static LoadStepProcessHandler loadStepProcessHandler;

    private int oldStep = -1;
    private int curStep = 0;

    private int loadCount;

    public GameObject m_moreGameObj;
    public bool isRow;
    private Texture2D m_gotit;
    private Texture2D m_shadow;

    public string DownloadDirectory
    {
        get { return Path.Combine(Application.persistentDataPath, "DnImages/"); }
    }

    private void Awake()
    {
        failProcessHandler = FailProcess;

        Directory.CreateDirectory(DownloadDirectory);
    }

    private IEnumerator Step()
    {
        while (!Input.GetKeyUp(KeyCode.Escape))
        {
            if (oldStep != curStep)
            {
                oldStep = curStep;

                switch (curStep)
                {
                    case 0:
                        StartCoroutine(LoadJsonFromWWW());
                    break;

                    case 1:
                        if (Random.Range(1, 100) > jsonDataInfo.RATE)
                        {
                            FailProcess();
                            break;
                        }

                        if (CheckDenyApp())
                            FailProcess();
                        else
                            LoadWebImage();
                    break;

                    case 2:
                        SetGameIconInfo();
                    break;
                }
            }

            yield return null;
        }

        FailProcess();
    }

    private bool CheckImage(string key, string name)
    {
        string filePath = string.Format("{0}{1}.png", DownloadDirectory, name);

        if (!File.Exists(filePath))
            return false;

        byte[] bytes = File.ReadAllBytes(filePath);
        Texture2D texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);

        texture.LoadImage(bytes);

        textureBG.Add(key, texture);

        return true;
    }

    private void LoadWebImage()
    {
        loadCount = bgURL.Count;

        foreach (KeyValuePair<string, string> item in bgURL)
        {
            string name = GetName(item.Value);

            if (CheckImage(item.Key, name))
            {
                loadCount--;
                continue;
            }
            else
            {
                StartCoroutine(LoadImageFromWWW(item.Value, name, 
                ((bool success) => {
                    if (success)
                        loadCount--;
                    else
                        Tangent_MoreGameManager.failProcessHandler();
                }),
                ((Texture2D texture) => {
                    textureBG.Add(item.Key, texture);

                    if (loadCount <= 0)
                        SetImage();
                })));
            }
        }

        if (loadCount <= 0)
            SetImage();
    }

    private void SetImage()
    {
        foreach (string key in textureBG.Keys)
        {
            switch (key)
            {
                case "BG_IMG_URL_ROW":
                    if (isRow)
                        SetImage(ImageType.BG, textureBG[Key.BG_IMG_URL_ROW.ToString()]);
                break;

                case "BG_IMG_URL_COL":
                    if (!isRow)
                        SetImage(ImageType.BG, textureBG[Key.BG_IMG_URL_COL.ToString()]);
                break;

                case "GOTIT_IMG_URL":
                    m_gotit = textureBG[Key.GOTIT_IMG_URL.ToString()];
                break;

                case "ICONBACK_IMG_URL":
                    m_shadow = textureBG[Key.ICONBACK_IMG_URL.ToString()];
                break;

                case "MORE_IMG_URL":
                    SetImage(ImageType.More, textureBG[Key.MORE_IMG_URL.ToString()]);
                break;

                case "START_IMG_URL":
                    SetImage(ImageType.Start, textureBG[Key.START_IMG_URL.ToString()]);
                break;

                case "X_IMG_URL":
                    SetImage(ImageType.Close, textureBG[Key.X_IMG_URL.ToString()]);
                break;
            }
        }

        curStep++;
    }

    private void SetGameIconInfo()
    {
        if (curStep > 2)
            return;

        string ALLOWED_CONTRY_CODE = string.Empty;
        string DENIED_CONTRY_CODE = string.Empty;

        for (int i = 0; i < gameIconInfos.Count; i++)
        {
            if (jsonDataInfo.PACKAGE.Count == 0)
                break;

            int index = Random.Range(0, jsonDataInfo.PACKAGE.Count);

#if UNITY_ANDROID && !UNITY_EDITOR
            ALLOWED_CONTRY_CODE = jsonDataInfo.PACKAGE[index].AOS_ALLOW_CONTRY_CODE;
            DENIED_CONTRY_CODE = jsonDataInfo.PACKAGE[index].AOS_DENY_CONTRY_CODE;
#elif UNITY_IOS && !UNITY_EDITOR
            ALLOWED_CONTRY_CODE = jsonDataInfo.PACKAGE[index].IOS_ALLOW_CONTRY_CODE;
            DENIED_CONTRY_CODE = jsonDataInfo.PACKAGE[index].IOS_DENY_CONTRY_CODE;
#else
            ALLOWED_CONTRY_CODE = jsonDataInfo.PACKAGE[index].AOS_ALLOW_CONTRY_CODE;
            DENIED_CONTRY_CODE = jsonDataInfo.PACKAGE[index].AOS_DENY_CONTRY_CODE;
#endif

            if (string.Compare(AOSID, jsonDataInfo.PACKAGE[index].AOS_PACKAGE) == 0)
            {
                jsonDataInfo.PACKAGE.RemoveAt(index);
                i--;
                continue;
            }   

            if (!string.IsNullOrEmpty(SharedData.Instance.currentMCC))
            {
                if (!string.IsNullOrEmpty(ALLOWED_CONTRY_CODE) && !CheckContryCode(ALLOWED_CONTRY_CODE))
                {
                    jsonDataInfo.PACKAGE.RemoveAt(index);
                    i--;
                    continue;
                }
                if (!string.IsNullOrEmpty(DENIED_CONTRY_CODE) && CheckContryCode(DENIED_CONTRY_CODE))
                {
                    jsonDataInfo.PACKAGE.RemoveAt(index);
                    i--;
                    continue;
                }
            }

            gameIconInfos[i].SetGameIconInfo(jsonDataInfo.PACKAGE[index], m_gotit, m_shadow);
            jsonDataInfo.PACKAGE.RemoveAt(index);
        }
    }

    private IEnumerator LoadJsonFromWWW()
    {
        WWW www = new WWW(JSON_DATA_URL);

        yield return www;

        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            FailProcess();
            yield break;
        }

        if (www.text.StartsWith("{"))
        {
            jsonDataInfo = JsonUtility.FromJson<JsonDataInfo>(www.text);
        }
        else
        {
            FailProcess();
            yield break;
        }

        if (bgURL.Count < 7)
        {
            bgURL.Clear();
            bgURL.Add(Key.BG_IMG_URL_ROW.ToString(), jsonDataInfo.BG_IMG_URL_ROW);
            bgURL.Add(Key.BG_IMG_URL_COL.ToString(), jsonDataInfo.BG_IMG_URL_COL);
            bgURL.Add(Key.GOTIT_IMG_URL.ToString(), jsonDataInfo.GOTIT_IMG_URL);
            bgURL.Add(Key.ICONBACK_IMG_URL.ToString(), jsonDataInfo.ICONBACK_IMG_URL);
            bgURL.Add(Key.MORE_IMG_URL.ToString(), jsonDataInfo.MORE_IMG_URL);
            bgURL.Add(Key.START_IMG_URL.ToString(), jsonDataInfo.START_IMG_URL);
            bgURL.Add(Key.X_IMG_URL.ToString(), jsonDataInfo.X_IMG_URL);
        }      

        curStep++;

        www.Dispose();
        www = null;
    }

    public IEnumerator LoadImageFromWWW(string url, string name, System.Action<bool> downResult = null, System.Action<Texture2D> imgResult = null)
    {
        WWW www = new WWW(string.Format("{0}.png", url));

        yield return www;

        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            UnityEngine.Debug.Log(www.error);
            downResult(false);
            yield break;
        }

        Texture2D wwwTexture = www.texture;

        if (wwwTexture != null)
        {
            Texture2D texture = new Texture2D(wwwTexture.width, wwwTexture.height, TextureFormat.RGBA32, false);

            texture.SetPixels(0, 0, wwwTexture.width, wwwTexture.height, wwwTexture.GetPixels());
            texture.Apply();
            Destroy(wwwTexture);

            byte[] bytes = texture.EncodeToPNG();

            File.WriteAllBytes(string.Format("{0}{1}.png", DownloadDirectory, name), bytes);

            if (downResult != null) downResult(true);
            if (imgResult != null) imgResult(texture);
        }
    }

    private string GetName(string url)
    {
        string[] tokens = url.Split(new char[] { '/' });

        return tokens[tokens.Length - 1];
    }

    private bool CheckDenyApp()
    {
        string packageID = string.Empty;

#if UNITY_ANDROID && !UNITY_EDITOR
        packageID = AOSID;
#elif UNITY_IOS && !UNITY_EDITOR
        packageID = IOSID;
#else
        packageID = AOSID;
#endif
        string[] tokens = jsonDataInfo.DENY_APPID.Split(new char[] { '|' });

        for (int i = 0; i < tokens.Length; i++)
        {
            if (string.Compare(packageID, tokens[i]) == 0)
                return true;
        }

        return false;
    }

    private bool CheckContryCode(string cc)
    {
        string[] tokens = cc.Split(new char[] { '|' });

        for (int i = 0; i < tokens.Length; i++)
        {
            if (string.Compare(SharedData.Instance.currentMCC, tokens[i]) == 0)
                return true;
        }

        return false;
    }

    private void FailProcess()
    {
        Close();
    }

    public void OnClick_BackButton()
	{
        Debug.LogError("OnClick_BackButton");
        Close();
	}

    public void OnClick_MoreGameClose()
    {
        Close();
    }

    public void Open()
    {
		if ( Util.CheckCurrentScene ( "Main" ) )
		{
        	tangent.tomrun.ui.BackButtonHandler.Instance.Push ( this, false);
		}
        gameObject.SetActive(true);

        oldStep = -1;
        curStep = 0;
            
        StartCoroutine(Step());
    }

    private void Close()
    {
		if ( Util.CheckCurrentScene ( "Main" ) )
		{
        	tangent.tomrun.ui.BackButtonHandler.Instance.Pop(this);
		}

        if (loadStepProcessHandler != null)
        {
            loadStepProcessHandler();
            loadStepProcessHandler = null;
        }

        foreach (Texture2D texture in textureBG.Values)
            Destroy(texture);
        textureBG.Clear();

        gameObject.SetActive(false);
    }
}
