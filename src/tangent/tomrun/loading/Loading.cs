/*
 * Runs the startup flow from the logo screen to the Main scene. StartLoading shows the loading UI
 * and a blinking indicator, works out whether the device counts as a GDPR country, and begins the
 * step chain. The steps run in order: First, GDPR, TermsOfUse, MoreGame, Login, StartLoad. Each
 * check either calls Step for the next stage at once, or opens a popup whose callback or button
 * handler continues the chain. StartLoad then runs a fixed chain of callbacks: data load, resource
 * preload, billing init, then an async load of "Main". Update turns stepOfLoading into the slider
 * value every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using CallbackDefs;
using tangent.tomrun.resource;
using tangent.tomrun.ui.panel;
using tangent.tomrun.data;
using tangent.gamelib.localization;
using tangent.tomrun.Analytics;
using tangent.tomrun.billing;
using tangent.tomrun.animation;
using tangent.tomrun.item;
using tangent.tomrun.notification;
using tangent.tomrun.ui.popup;

namespace tangent.tomrun.loading
{
    public class Loading : MonoBehaviour
    {
        /// <summary>
        /// Stored in PlayerPrefs under "LoginType" as an int: None -1, Platform 0, Device 1.
        /// </summary>
        public enum LoginType
        {
            None = -1,
            Platform,
            Device,
        }

        /// <summary>
        /// Each value is also the slider percentage shown once that stage ends. FinishInitBilling
        /// is the base that scene-load progress is added onto.
        /// </summary>
        private enum StepOfLoading
        {
            Start = 0,
            FinishLoadData = 10,
            FinishResourcePreload = 30,
            FinishInitBilling = 50,
        }

        private enum TotalStep
        {
            First = 0,
            MoreGame,
            GDPR,
            TermsOfUse,
            Login,
            StartLoad,
            End,
        }

        /// <summary>
        /// Kept alive with DontDestroyOnLoad so it survives the switch to the Main scene.
        /// </summary>
        public GameObject i_objGlobal;

        public GameObject i_objLoadingUI;
        public LoadData i_objLoadData;
        public GameObject i_objLoadingText;
        public GameObject i_objHiddenObjectContainer;
        public GameObject objImage_LOADING;
        public Slider sliderLoading;
        public bool i_bLoadingFacebook = true;
        public GameObject i_objTermsOfUser;
        public GDPR m_GDPR;
        public GameObject i_objGDPRClose;
        public Tangent_MoreGameManager m_moreGame;
        public Text i_txtVersion;

        private bool m_bShowLoadingAnimation = false;

        // First 필수진입
        // MoreGame 조건 진입. ( SharedData.Instance.isOnline == true )
        // GDPR 조건 진입. ( SharedData.Instance.isOnline == true )
        // TermsOfUse 조건 진입 (SharedData.Instance.isTermsOfUseAgreed == false)
        // Login 필수 진입
        // StartLoad 필수진입.

        private StepOfLoading stepOfLoading = StepOfLoading.Start;
        /// <summary>
        /// Holds the Main scene's AsyncOperation.progress (0 to 1), written by LoadMainScene.
        /// </summary>
        private float fillAmountOfFillImage = 0f;


        /// <summary>
        /// A pipe-separated list of two-letter codes. IsCurrentMccEU runs a substring test against
        /// it, so "de" returns true.
        /// </summary>
        string EUCountry = "gr|nl|dk|de|lv|ro|lu|lt|mt|be|bg|se|es|sk|is|no|si|ie|ee|gb|at|it|cz|hr|cy|pt|pl|fr|fi|hu|li";
        /// <summary>
        /// The two terms-of-use checkboxes. Each click toggles one, and the panel closes only when
        /// both are on.
        /// </summary>
        bool isFirstAgreed = false;
        bool isSecondAgreed = false;
        LoginType loginType = LoginType.None;


        void Awake()
        {
        }

        /// <summary>
        /// The loading UI stays hidden until Logo calls StartLoading.
        /// </summary>
        void Start()
        {
            DontDestroyOnLoad(i_objGlobal);

            i_objLoadingUI.SetActive(false);
        }

        void Update()
        {

            // Below FinishInitBilling, the slider shows the stage value as it is. At that stage
            // the remaining 50 percent is scaled by scene progress. For example, progress 0.6
            // gives 50 + (int)(0.6 × 50) = 80, so the slider is 0.8.
            if (sliderLoading != null || stepOfLoading != StepOfLoading.Start)
            {

                if (stepOfLoading != StepOfLoading.FinishInitBilling)
                {
                    setfillAmountOfFillImage((int)stepOfLoading);
                }
                else
                {
                    int progress = (int)stepOfLoading + (int)(fillAmountOfFillImage * (100 - (int)stepOfLoading));
                    setfillAmountOfFillImage(progress);
                }
            }
        }

        public void StartLoading()
        {

            i_txtVersion.text = SharedData.Instance.versionInfo;

            i_objLoadingUI.SetActive(true);
            i_objLoadingText.SetActive(true);

            m_bShowLoadingAnimation = true;

            SetTipRandomText();
            StartCoroutine(PlayLoadingAnimation());

            // This must be set before Step(First), because CheckGDPR reads isGDPRCountry on the
            // same call chain.
            SharedData.Instance.isGDPRCountry = IsCurrentMccEU();

            Step(TotalStep.First);
        }
        /// <summary>
        /// Each stage calls Step for the next one directly, so the stages without popups run nested
        /// on one call stack within a single frame.
        /// </summary>
        void Step(TotalStep totalStep)
        {
            switch (totalStep)
            {
                case TotalStep.First:
                    CheckFirst();
                    break;
                case TotalStep.GDPR:
                    CheckGDPR();
                    break;
                case TotalStep.TermsOfUse:
                    CheckTermsOfUse();
                    break;
                case TotalStep.MoreGame:
                    CheckMoreGame();
                    break;
                case TotalStep.Login:
                    CheckLogin();
                    break;
                case TotalStep.StartLoad:
                    // The Inhibit call here pairs with Allow_UpdatePlayerPrefs(true) in
                    // OnFinish_ResourcePreload, bracketing data load and preload.
                    PlayerPrefsManager.Instance.Inhibit_UpdatePlayerPrefs();
                    StartLoadData();
                    totalStep = TotalStep.End;
                    break;
            }
        }

        void CheckFirst()
        {
            tangent.tomrun.data.PlayerPrefsManager.Instance.CheckFirst();
            // GDPR comes right after First, before terms of use and the more-games screen.
            Step(TotalStep.GDPR);
        }

        void CheckMoreGame()
        {
            // Offline devices skip the more-games screen and go straight to login. Online, the
            // chain waits until the manager invokes loadStepProcessHandler.
            if (SharedData.Instance.isOnline)
            {
                m_moreGame.Open();
                Tangent_MoreGameManager.loadStepProcessHandler = MoreGameCloseProcess;
            }
            else
            {
                Step(TotalStep.Login);
            }
        }
        /// <summary>
        /// Sets the same close handler, so closing the screen from here also calls Step(Login).
        /// </summary>
        public void OnClick_MoreGameOpen()
        {
            m_moreGame.Open();
            Tangent_MoreGameManager.loadStepProcessHandler = MoreGameCloseProcess;
        }

        public void MoreGameCloseProcess()
        {
            Step(TotalStep.Login);
        }

        /// <summary>
        /// Opens a developer page in the store app. It builds a VIEW intent for the URI. If the
        /// store package resolves, it uses that package's launch intent instead, re-pointed with
        /// VIEW, BROWSABLE and the same URI. Any Java exception, such as the store app not being
        /// installed, is logged and the same address is opened through Application.OpenURL.
        /// </summary>
        public void OnClick_VelrovoCallshop()
        {
            try
            {
                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

                AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "http://play.google.com/store/apps/dev?id=4864673505117639552");

                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.intent.action.VIEW", uriObject);

                AndroidJavaObject packageManager = AndroidUtil.Activity.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject applicationInfo = packageManager.Call<AndroidJavaObject>("getApplicationInfo", new object[2] { "com.android.vending", 0 });

                string launchableName = applicationInfo.Get<string>("packageName");

                if (launchableName.Equals("com.android.vending"))
                {
                    intentObject = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.android.vending");
                    intentObject.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
                    intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.BROWSABLE");
                    intentObject.Call<AndroidJavaObject>("setData", uriObject);
                }
                AndroidUtil.Activity.Call("startActivity", intentObject);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
                Application.OpenURL("http://play.google.com/store/apps/dev?id=4864673505117639552");
            }
        }
        void CheckGDPR()
        {
            // The consent popup appears only when the device is online, is in a GDPR country and
            // has not yet agreed. Every other case moves on to terms of use.
            if (SharedData.Instance.isOnline && SharedData.Instance.isGDPRCountry)
            {
                if (SharedData.Instance.isGDPRAgreed)
                {
                    Step(TotalStep.TermsOfUse);
                }
                else
                {
                    m_GDPR.Open(GDPR.OpenType.Tile, (ConfirmPopup.RESULT result) =>
                    {
                        if (result == ConfirmPopup.RESULT.OK)
                        {
                            Step(TotalStep.TermsOfUse);
                        }
                        else
                        {
                            // Refusing clears the flag and quits, so the popup shows again on the
                            // next launch.
                            SharedData.Instance.isGDPRAgreed = false;
                            Application.Quit();
                        }
                    });
                }
            }
            else
            {
                Step(TotalStep.TermsOfUse);
            }
        }


        bool IsCurrentMccEU()
        {
            // A missing MCC counts as not EU, so the GDPR popup is skipped.
            if (string.IsNullOrEmpty(SharedData.Instance.currentMCC))
            {
                return false;
            }
            return EUCountry.Contains(SharedData.Instance.currentMCC.ToLower());
        }

        public void OnClick_ShowGDPRDetails()
        {
            string url = "http://gdprinfo.velrovo.net:33364/GdprServer/aosdesc.html";
            Application.OpenURL(url);
        }
        void CheckTermsOfUse()
        {
            if (SharedData.Instance.isTermsOfUseAgreed)
            {
                Step(TotalStep.MoreGame);
                return;
            }

            // Only a Korean system language shows the terms panel. Other languages continue
            // without setting isTermsOfUseAgreed.
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                i_objTermsOfUser.SetActive(true);
            }
            else
            {
                Step(TotalStep.MoreGame);
            }

        }
        public void OnClick_FirstAgree()
        {
            // Clicking again turns the box back off. When both boxes are on, the flow jumps to
            // Login and skips the more-games step.
            isFirstAgreed = !isFirstAgreed;
            if (isFirstAgreed && isSecondAgreed)
            {
                i_objTermsOfUser.SetActive(false);
                SharedData.Instance.isTermsOfUseAgreed = true;
                Step(TotalStep.Login);
            }
        }
        public void OnClick_SecondAgree()
        {
            isSecondAgreed = !isSecondAgreed;
            if (isFirstAgreed && isSecondAgreed)
            {
                i_objTermsOfUser.SetActive(false);
                SharedData.Instance.isTermsOfUseAgreed = true;
                Step(TotalStep.Login);
            }
        }
        void CheckLogin()
        {
            // If the key is missing, GetInt returns -1, which is LoginType.None.
            loginType = (LoginType)PlayerPrefs.GetInt("LoginType", -1);
            // Device login is used when nothing is stored yet, when Device was stored, or when
            // offline. It also saves Device, so a first launch is remembered as Device.
            if (!PlayerPrefs.HasKey("LoginType") || loginType == LoginType.Device || !SharedData.Instance.isOnline)
            {
                TLog.LogError("Device Login !!!!!!!");
                SharedData.Instance.isPlatformLogin = false;
                PlayerPrefs.SetInt("LoginType", (int)LoginType.Device);
                Step(TotalStep.StartLoad);
            }
            else
            {
                // StartLoad runs whether or not the platform login succeeds, and isPlatformLogin
                // is not set on this path.
                GameCenterManager.Instance.PlatformLogin((bool isSuccess) =>
                {
                    Step(TotalStep.StartLoad);

                });
            }
        }

        private IEnumerator PlayLoadingAnimation()
        {
            yield return null;

            bool bShowLoading = true;
            // Switches the indicator on and off every 0.5 s until LoadMainScene sets the flag
            // false.
            while (m_bShowLoadingAnimation)
            {
                objImage_LOADING.SetActive(bShowLoading);

                yield return new WaitForSeconds(0.5f);

                bShowLoading = !bShowLoading;
            }
        }

        void StartLoadData()
        {
            // 로컬 및 서버 데이터 로드
            i_objLoadData.StartLoadData(OnFinish_LoadData);
        }

        /// <summary>
        /// The fixed order is data load, then preload from StartResourcePreload, then billing, then the
        /// Main scene.
        /// </summary>
        public void OnFinish_LoadData()
        {
            // 로드된 데이터 체크
            stepOfLoading = StepOfLoading.FinishLoadData;

            // 로드된 세이브 데이터 체크
            StartResourcePreload();

            Inventory.Instance.Init();

            SharedData.Instance.isRestart = true;
        }

        /// <summary>
        /// ResourceManager calls OnFinish_ResourcePreload when it finishes, and preloaded objects
        /// are placed under the hidden container.
        /// </summary>
        void StartResourcePreload()
        {
            ResourceManager.Instance.StartPreloading(OnFinish_ResourcePreload, i_objHiddenObjectContainer);
        }

        public void OnFinish_ResourcePreload()
        {
            // This sets the slider to 30 percent.
            stepOfLoading = StepOfLoading.FinishResourcePreload;

            PlayerPrefsManager.Instance.Allow_UpdatePlayerPrefs(true);
            // 로딩 루틴 : 인앱 등록
            Start_InitBilling();
        }

        void Start_InitBilling()
        {
            // The lobby opens whether billing init succeeds or fails.
            BillingManager.Instance.InitBilling((bool isSuccess) =>
            {
                StartLobby();
            });
        }
        void StartLobby()
        {
            StartCoroutine(LoadMainScene());
        }

        IEnumerator LoadMainScene()
        {
            // Setting FinishInitBilling first makes Update switch to the progress formula, before
            // scene progress starts being copied.
            stepOfLoading = StepOfLoading.FinishInitBilling;

            yield return null;

            AsyncOperation objLoadingScene = SceneManager.LoadSceneAsync("Main");

            // Polls once per frame and copies the load progress for Update's formula.
            while (objLoadingScene.isDone == false)
            {
                fillAmountOfFillImage = objLoadingScene.progress;
                yield return null;
            }

            // The blinking stops only after the Main scene reports isDone.
            m_bShowLoadingAnimation = false;
        }

        void SetTipRandomText()
        {
            LocalizationPhrase objTipString = LocalizationManager.Instance.GetRandomPhrase(DataGID.StringDataGID.TIP.ToString());
            // If no tip phrase is found, the loading text keeps whatever it showed before.
            if (objTipString == null)
            {
                Debug.LogError("Not Tip Phrase!!!, Check Tip Phrase Data");
                return;
            }

            i_objLoadingText.GetComponent<Text>().text = objTipString.Text;
        }

        void setfillAmountOfFillImage(int percent)
        {
            // Takes a percentage and sets a 0 to 1 slider value, so 30 becomes 0.3.
            float percentVal = percent / 100f;
            sliderLoading.value = percentVal;
        }
    }
}
