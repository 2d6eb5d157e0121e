/*
 * Fills one icon tile from a package description. SetGameIconInfo stores the info, applies the
 * got-it and shadow textures, loads the icon, then marks the tile by whether the Android package
 * is installed. The icon comes from a PNG cached under DownloadDirectory, named after the last URL
 * segment. If that file is missing, the icon is downloaded, copied, saved to the cache and
 * applied. A failed download calls Tangent_MoreGameManager.failProcessHandler.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class Tangent_MoreGameIcon : UIMoreGameIcon_UGUI 
{
    [System.Serializable]
    public class PackageInfo
    {
        public string AOS_ALLOW_CONTRY_CODE;
        public string AOS_DENY_CONTRY_CODE;
        public string IOS_ALLOW_CONTRY_CODE;
        public string IOS_DENY_CONTRY_CODE;
        public string AOS_PACKAGE;
        public string iOS_APPID;
        public string IMG_URL;
    }
    public PackageInfo m_packageInfo;

    private Color hoverColor;
    private const float gotitAlpha = 0.7f;

    private bool isGotIt;

    public string DownloadDirectory
    {
        // The trailing slash matters, because file paths are built by plain concatenation as
        // DownloadDirectory + name + ".png".
        get { return Path.Combine(Application.persistentDataPath, "DnImages/"); }
    }

    private void Awake()
    {
        hoverColor = new Color(125f / 255f, 147f / 255f, 185f / 255f);
    }

    public void SetGameIconInfo(PackageInfo packageInfo, Texture2D gotit, Texture2D shadow)
    {
        m_packageInfo = packageInfo;
            
        SetImage(ImageType.GotIt, gotit);
        SetImage(ImageType.Shadow, shadow);

        LoadGameIcon();

        SetGotItIcon();
    }

    private bool CheckImage(string name)
    {
        string filePath = string.Format("{0}{1}.png", DownloadDirectory, name);

        if (!File.Exists(filePath))
            return false;

        byte[] bytes = File.ReadAllBytes(filePath);
        // The 0×0 size is only a placeholder, since LoadImage resizes the texture to the PNG's own
        // dimensions.
        Texture2D texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);

        texture.LoadImage(bytes);
        SetImage(ImageType.Icon, texture);

        return true;
    }

    private void LoadGameIcon()
    {
        // For example, an IMG_URL ending in /img/icon01 is cached as icon01.png. If that file is
        // absent, the icon is fetched from the URL with .png appended.
        if (!CheckImage(GetName(m_packageInfo.IMG_URL)))
        {
            StartCoroutine(LoadImageFromWWW(m_packageInfo.IMG_URL, GetName(m_packageInfo.IMG_URL),
                (bool success) => 
            {
                if (!success)
                    Tangent_MoreGameManager.failProcessHandler();
            },
                (Texture2D texture) => {
                    SetImage(ImageType.Icon, texture);
                }));
        }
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
            // On error this is invoked without a null check, so callers must pass downResult.
            downResult(false);
            yield break;
        }

        Texture2D wwwTexture = www.texture;

        if (wwwTexture != null)
        {
            // Pixels are copied into a new RGBA32 texture so the downloaded one can be destroyed
            // while the copy is kept, shown and encoded to PNG for the cache.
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

        // Returns the last '/'-separated segment, so a URL ending in '/' gives an empty name.
        return tokens[tokens.Length - 1];
    }

    private void SetGotItIcon()
    {
        AndroidJavaObject packageManager = AndroidUtil.Activity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launchIntent = null;

        try
        {
            // getLaunchIntentForPackage returns null when the package is not installed. A thrown
            // exception is logged and treated the same way.
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", m_packageInfo.AOS_PACKAGE);
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("exception : " + e.Message);
        }

        // No launch intent means the icon gets full alpha and the got-it badge is hidden.
        // Otherwise the icon drops to 0.7 alpha and the badge is shown.
        if (launchIntent == null)
        {
            isGotIt = false;

            SetAlpha(ImageType.Icon, 1.0f);
            SetActiveImage(ImageType.GotIt, false);
            return;
        }

        isGotIt = true;

        SetAlpha(ImageType.Icon, gotitAlpha);
        SetActiveImage(ImageType.GotIt, true);
    }

    public void OnClick()
    {
        if (GetImage(ImageType.GotIt).gameObject.activeSelf)
            SetAlpha(ImageType.Icon, gotitAlpha);

        // Opens the Android market URI for AOS_PACKAGE on every platform.
        Application.OpenURL(string.Format("market://details?id={0}", m_packageInfo.AOS_PACKAGE));
    }
}
