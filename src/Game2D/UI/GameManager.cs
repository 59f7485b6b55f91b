/*
 * Game-scene controller built on BaseSceneManager. It switches the pause, shop, win and lose
 * popups, sets Time.timeScale to stop or resume play, records the current menu and events in
 * Analytics, and calls oAGZeCy1343NdnIk7521atAAw8981SROZDHQ at pause, win, lose, shop and menu
 * transitions. Start runs the base startup, whose Initialize override calls StartGame to mark
 * GameWindow and hide the shop. It then logs the level start and hides the loading popup. The
 * static onStart and onOpenShop actions let other code react to the end of the countdown and to
 * shop toggles.
 */
using System;
using AnalyticsPack;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game2D.UI
{
    public class GameManager : BaseSceneManager
    {
        [Header("GUI")]
        public GameObject popupPause;
        public GameObject popupWin;
        public GameObject popupLose;
        public GameObject popupTutor;
        public GameObject popupGameUi;
        public GameObject popupMoreGames;
        public GameObject popupShop;
        public InfoText winInfo;
        public InfoText loseInfo;
        public Text couldaunText;

        [Header("Звуки")]
        public AudioClip winSound;

        public AudioClip loseSound;
        public AudioClip timerSound;
        public AudioSource musicSource;

        [Header("Game State")]
        private string levelName;

        /// <summary>
        /// Both actions start as empty lambdas, so they can be invoked without a null check even
        /// when nothing has subscribed.
        /// </summary>
        public static Action onStart = () => { };

        public static Action<bool> onOpenShop = _ => { };

        public override void Start()
        {
            base.Start();

            Analytics.Instance.events.StartLevel(-1, 1);

            // Hides the loading popup right away, without waiting for the base LoadAdsEnd
            // callback.
            popupLoading.SetActive(false);
        }

        public override void Initialize()
        {
            base.Initialize();

            StartGame();
        }

        public void ButtonRestart()
        {
            PlayerPrefs.SetInt("ResetProgress", 1);
            // Time.timeScale is global and survives scene loads, so it is set back to 1 before
            // loading. Otherwise the new scene would start frozen after a paused popup.
            Time.timeScale = 1;
            SceneManager.LoadScene("Game");
        }

        public void ButtonMainMenu(bool toMenu)
        {
            Time.timeScale = 1;
            popupLoading.SetActive(true);
            SceneManager.LoadScene("Menu");

            oAGZeCy1343NdnIk7521atAAw8981SROZDHQ.Instance.PauseIntervalAd();

            // LoadByShop 1 (toMenu false) makes MenuManager.Initialize open its shop instead of
            // the main menu.
            PlayerPrefs.SetInt("LoadByShop", toMenu ? 0 : 1);
        }

        public void StartGame()
        {
            Analytics.Instance.currentMenu = AnalyticsPack.Menu.GameWindow;
            
            PlayerPrefs.SetInt("LoadByShop", 0);

            popupShop.SetActive(false);
        }

        /// <summary>
        /// Shows one countdown step. A positive number is shown with the timer sound, 0 is shown as
        /// "GO!", and any negative number hides the label and invokes onStart. Each shown step
        /// resets alpha to 1, then scales the label to 3x and fades it out over showTime, snapping
        /// the scale back at the end. For example, 3, 2, 1, 0, -1 shows "3", "2", "1", "GO!" and
        /// then starts the game.
        /// </summary>
        void ShowCoultdaun(int num)
        {
            float showTime = 1f;
            if (num > 0)
            {
                couldaunText.text = num.ToString();
                PlayAudio(timerSound);
            }
            else if (num == 0)
            {
                couldaunText.text = "GO!";
            }
            else
            {
                couldaunText.gameObject.SetActive(false);
                onStart();
                return;
            }

            couldaunText.DOFade(1f, 0f);

            couldaunText.transform.DOScale(Vector3.one * 3f, showTime).OnComplete(() =>
            {
                couldaunText.transform.localScale = Vector3.one;
            });

            couldaunText.DOFade(0f, showTime);
        }

        public void btnShop(bool open)
        {
            oAGZeCy1343NdnIk7521atAAw8981SROZDHQ.Instance.SetGameSceneFlag(!open);
            if (open)
            {
                oAGZeCy1343NdnIk7521atAAw8981SROZDHQ.Instance.PauseIntervalAd();
                // A shop tap is logged only when the shop is not already the current menu, so
                // reopening it does not log twice.
                if (Analytics.Instance.currentMenu != AnalyticsPack.Menu.ShopWindow)
                {
                    Analytics.Instance.events.TapShop(Analytics.Instance.currentMenu);
                }
            }
            else
            {
                oAGZeCy1343NdnIk7521atAAw8981SROZDHQ.Instance.StartIntervalAd();
            }
            Analytics.Instance.currentMenu = open ? AnalyticsPack.Menu.ShopWindow : AnalyticsPack.Menu.GameWindow;
            popupShop.SetActive(open);
            popupGameUi.SetActive(!open);
            // Opening the shop stops time (0) and closing it resumes time (1). onOpenShop is
            // raised last, after every popup has been switched.
            Time.timeScale = !open ? 1 : 0;
            onOpenShop(open);
        }

        public void ButtonPause(bool pauseOn)
        {
            if (pauseOn)
            {
                Analytics.Instance.events.TapPause(Analytics.Instance.currentMenu);
                Analytics.Instance.currentMenu = AnalyticsPack.Menu.PauseWindow;
                Time.timeScale = 0;
                popupPause.SetActive(true);
                oAGZeCy1343NdnIk7521atAAw8981SROZDHQ.Instance.Show("pause");
                popupMoreGames.SetActive(true);
            }
            else
            {
                Analytics.Instance.currentMenu = AnalyticsPack.Menu.GameWindow;
                Time.timeScale = 1;
                popupPause.SetActive(false);
                popupMoreGames.SetActive(false);
            }
        }

        public void Win(int allMission, int winMission)
        {
            Analytics.Instance.currentMenu = AnalyticsPack.Menu.WinWindow;
            Analytics.Instance.events.WinLevel(1);
            int scor;
            // Integer division expresses winMission in thousandths of allMission, truncated: 7 of
            // 9 gives 7000 / 9 = 777. An allMission of 0 throws DivideByZeroException.
            scor = winMission * 1000 / allMission;
            winInfo.ShowInfo(scor.ToString() + "/1000");
            Time.timeScale = 0;
            oAGZeCy1343NdnIk7521atAAw8981SROZDHQ.Instance.Show("win");
            musicSource.Pause();
            PlayAudio(winSound);
            popupMoreGames.SetActive(true);
            popupWin.SetActive(true);
        }

        /// <summary>
        /// Resumes time and the music and hides the popups. currentMenu stays LoseWindow.
        /// </summary>
        public void CloseLoseWind()
        {
            Time.timeScale = 1;
            musicSource.UnPause();
            popupLose.SetActive(false);
            popupMoreGames.SetActive(false);
        }

        public void Lose()
        {
            Analytics.Instance.currentMenu = AnalyticsPack.Menu.LoseWindow;
            Analytics.Instance.events.Loselevel(1);
            Time.timeScale = 0;
            oAGZeCy1343NdnIk7521atAAw8981SROZDHQ.Instance.Show("lose");
            musicSource.Pause();
            PlayAudio(loseSound);
            popupLose.SetActive(true);
            popupMoreGames.SetActive(true);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // ResetProgress is set whenever the game scene is destroyed, including when
            // ButtonMainMenu loads Menu.
            PlayerPrefs.SetInt("ResetProgress", 1);
        }

        public override void Awake()
        {
            base.Awake();
        }
    }
}
