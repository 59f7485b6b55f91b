/*
 * Main-menu scene controller built on BaseSceneManager. It switches between the main menu, level
 * list and shop panels, recording each one as Analytics.currentMenu, and loads the Game scene.
 * Initialize picks the first panel from the LoadByShop flag set by GameManager and shows the
 * continue button only when MissionProgress is above zero. Awake subscribes ClearSave to the
 * static Vkysp5625RD7546XYlogjb5676CxsPx.OnClearPrefs, and OnDestroy removes it so a reloaded menu
 * does not leave a handler on the destroyed one.
 */
using System;
using AnalyticsPack;
using DG.Tweening;
using Game2D;
using Game2D.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game2D.UI
{
    public class MenuManager : BaseSceneManager
    {
        [Header("GUI")]
        public GameObject popupMainMenu;
        public GameObject popupLevels;
        public GameObject popupShop;
        public GameObject popupShopADD;
        public GameObject buttonContinue;
        private static bool inited;

        public void LoadLevel(string levelName)
        {
            SceneManager.LoadScene(levelName, LoadSceneMode.Single);
        }

        public void StartLevel(int level)
        {
            popupShop.SetActive(false);
            popupLevels.SetActive(false);
            popupLoading.SetActive(true);

            Analytics.Instance.events.TapPlayGame(Analytics.Instance.currentMenu);
            // Level 0 deletes every PlayerPrefs key, including the balance and MissionProgress,
            // before Game loads.
            if(level == 0)
            {
                PlayerPrefs.DeleteAll();
            }
            
            SceneManager.LoadScene("Game");
        }

        public override void Initialize()
        {
            base.Initialize();
            inited = true;

            ChangeParam();
            // Back from the game's shop (LoadByShop = 1) opens the shop, otherwise the main menu.
            if (PlayerPrefs.GetInt("LoadByShop", 0) == 1) btnShop(); else btnMenu();
            // MissionProgress is read as a float that defaults to 0, so a missing key hides the
            // button.
            buttonContinue.SetActive(PlayerPrefs.GetFloat("MissionProgress", 0) > 0);
        }

        public void btnQuit()
        {
            Application.Quit();
        }

        public void ClearPrefs()
        {
            // Reloading Menu rebuilds the scene, so Awake and Initialize read the cleared prefs: a
            // balance of 0 and LoadByShop 0, which opens the main menu.
            PlayerPrefs.DeleteAll();
            SceneManager.LoadScene("Menu");
        }


        public override void Start()
        {
            base.Start();
        }

        public override void Awake()
        {
            base.Awake();
            Vkysp5625RD7546XYlogjb5676CxsPx.OnClearPrefs += ClearSave;
        }

        /// <summary>
        /// Only reloads Menu. No prefs are deleted here.
        /// </summary>
        public void ClearSave()
        {
            SceneManager.LoadScene("Menu");
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Vkysp5625RD7546XYlogjb5676CxsPx.OnClearPrefs -= ClearSave;

        }

        public void btnLevels()
        {
            Analytics.Instance.currentMenu = AnalyticsPack.Menu.Levels;
            popupMainMenu.SetActive(false);
            popupLevels.SetActive(true);
            popupShop.SetActive(false);
            popupShopADD.SetActive(false);
        }

        public void btnShop()
        {
            Analytics.Instance.currentMenu = AnalyticsPack.Menu.ShopWindow;
            popupShop.SetActive(true);
            popupShopADD.SetActive(true);
            popupMainMenu.SetActive(false);
            popupLevels.SetActive(false);
        }

        public void btnMenu()
        {
            Analytics.Instance.currentMenu = AnalyticsPack.Menu.MainMenu;
            popupShop.SetActive(false);
            popupShopADD.SetActive(false);
            popupMainMenu.SetActive(true);
            popupLevels.SetActive(false);
        }

        private void Update()
        {
        }
    }
}
