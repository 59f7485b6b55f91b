/*
 * Base scene controller that keeps the player's money in scores, persisted in PlayerPrefs under
 * "scores", plays sounds, and shows the no-money and loading popups. Awake loads the balance, adds
 * a click sound to every child Button and shows the loading popup. Start registers LoadAdsEnd with
 * DozHUDAPVH2072ZGvSh7378hewx7961nPCDA, runs Initialize (which reloads the balance) and raises
 * changeParam so listening labels refresh. AddMoney and Buy both go through ChangeMoney, which
 * either saves and notifies, or opens the no-money popup, stops time and remembers the menu that
 * CloseNoMoney later restores.
 */
using UnityEngine.SceneManagement;
using AnalyticsPack;

namespace Game2D.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(AudioSource))]
    public class BaseSceneManager : MonoBehaviour
    {
        private static string balanceSheet;

        [Header("GUI")]
        public GameObject popupNoMoney;
        public GameObject popupLoading;

        /// <summary>
        /// Resolved once and cached: first from Mswiiq6459jFIe7548rJnrHv6590Po.currentBookId,
        /// otherwise from balanceSheetSerialized on the first BaseSceneManager found in the scene.
        /// If both are null, the cache stays null and the lookup runs again on the next get.
        /// </summary>
        public static string balanceSheetId
        {
            get
            {
                if (balanceSheet == null)
                {
                    if(Mswiiq6459jFIe7548rJnrHv6590Po.currentBookId != null)
                    {
                        balanceSheet = Mswiiq6459jFIe7548rJnrHv6590Po.currentBookId;
                    }
                    
                    if (balanceSheet == null)
                    {
                        balanceSheet = FindObjectOfType<BaseSceneManager>().balanceSheetSerialized;
                    }
                }
                return balanceSheet;
            }
        }

        public string balanceSheetSerialized;

        [Header("Param")]

        protected int scores;

        public int Scores
        {
            get
            {
                return scores;
            }
        }

        private AnalyticsPack.Menu enterNoMoneyWindows;
        protected int kills;
        [HideInInspector]
        public int scoreOnStart;

        #region Sound

        /// <summary>
        /// The AudioSource is static, so every manager's PlayAudio uses the source of whichever
        /// instance ran Awake last.
        /// </summary>
        [Header("Sound")]
        static AudioSource AudioSourse;
        public AudioSource clickAudioSourse;
        public AudioClip buttonClikSound;

        /// <summary>
        /// A static event raised by ChangeParam at Start and after each successful balance change.
        /// ChangedParam labels subscribe to it.
        /// </summary>
        public static System.Action changeParam;

        #endregion Sound

        public void PlayAudio(AudioClip clip)
        {
            AudioSourse.clip = clip;
            AudioSourse.Play();
        }

        public void ClickButton()
        {
            clickAudioSourse.clip = buttonClikSound;
            clickAudioSourse.Play();
        }

        public virtual void Initialize()
        {
            LoadPlayerPrefs();
            Debug.Log("Init BaseSceneManager");
        }

        public void ChangeParam()
        {
            if (changeParam != null)
                changeParam?.Invoke();
        }

        public virtual void Start()
        {
            DozHUDAPVH2072ZGvSh7378hewx7961nPCDA.AddOnLoadListener(LoadAdsEnd);
            Initialize();
            ChangeParam();
        }

        void LoadAdsEnd(bool ch)
        {
            if (popupLoading != null)
                popupLoading.SetActive(false);
        }

        public void AddReward()
        {
            // The amount is DozHUDAPVH2072ZGvSh7378hewx7961nPCDA.GetDelay("reward1", false) cast
            // to int, so any fraction is dropped.
            AddMoney((int)DozHUDAPVH2072ZGvSh7378hewx7961nPCDA.GetDelay("reward1", false));
        }

        public void AddMoney(int value)
        {
            // scoreOnStart grows only through AddMoney, because Buy calls ChangeMoney directly.
            // LoadPlayerPrefs resets it to 0.
            scoreOnStart += value;
            ChangeMoney(value);
        }

        public bool Buy(int value)
        {
            return ChangeMoney(-value);
        }

        /// <summary>
        /// Rejects any change that would make the balance negative. For example, with scores 50,
        /// Buy(80) gives -30, so the popup opens, time stops, and false is returned with scores
        /// unchanged. Buy(50) succeeds and leaves 0.
        /// </summary>
        bool ChangeMoney(int value)
        {
            if (scores + value < 0)
            {
                popupNoMoney.SetActive(true);
                Time.timeScale = 0;
                
                // The previous menu must be captured before currentMenu is overwritten below, so
                // that CloseNoMoney can restore it.
                enterNoMoneyWindows = Analytics.Instance.currentMenu;
                Analytics.Instance.events.NoMoney(Analytics.Instance.currentMenu);
                Analytics.Instance.currentMenu = AnalyticsPack.Menu.NoMoneyWindow;
                return false;
            }
            scores += value;
            PlayerPrefs.SetInt("scores", scores);
            ChangeParam();
            return true;
        }

        public void CloseNoMoney()
        {
            // Time is resumed only when the popup was opened from GameWindow. When it was opened
            // from the shop, the time scale is left as it is and a shop tap is logged again.
            switch (enterNoMoneyWindows)
            {
                case AnalyticsPack.Menu.GameWindow:
                    Time.timeScale = 1f;
                    break;

                case AnalyticsPack.Menu.ShopWindow:
                    Analytics.Instance.events.TapShop(Analytics.Instance.currentMenu);
                    break;
            }

            Analytics.Instance.currentMenu = enterNoMoneyWindows;
            popupNoMoney.SetActive(false);
        }

        public virtual void OnDestroy()
        {
            DozHUDAPVH2072ZGvSh7378hewx7961nPCDA.RemoveOnLoadListener(LoadAdsEnd);
            // Removes every onClick listener on child buttons, including the click-sound listeners
            // added in Awake.
            var buttons = GetComponentsInChildren<Button>(true);

            foreach (var but in buttons)
            {
                but.onClick.RemoveAllListeners();
            }
        }

        public virtual void Awake()
        {
            AudioSourse = GetComponent<AudioSource>();
            var buttons = GetComponentsInChildren<Button>(true);
                
            foreach (var but in buttons)
            {
                but.onClick.AddListener(() => { ClickButton(); });
            }
            // Loads the balance in Awake so it is already set before Start. Initialize loads it
            // again.
            LoadPlayerPrefs();
            if (popupLoading != null)
                popupLoading.SetActive(true);
        }

        void LoadPlayerPrefs()
        {
            scores = PlayerPrefs.GetInt("scores", 0);
            scoreOnStart = 0;
        }
    }
}
