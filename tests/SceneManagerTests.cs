/*
 * Tests the menu and game screens through taps on named buttons. It reads panels' activeSelf,
 * Time.timeScale, PlayerPrefs and the captured Console log. Menu and Game look up their managers
 * on every use, because each Load or scene-changing tap replaces the previous ones. The last tests
 * build small hierarchies with Scenes helpers to check single UI components on their own.
 */
using System.IO;
using System.Linq;
using AdvertisingPack;
using Game2D.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneManagerTests : SceneTest
{
    /// <summary>
    /// Looked up on each access so that after a scene change the new manager is used.
    /// </summary>
    static MenuManager Menu => GameObject.FindObjectOfType<MenuManager>();
    static GameManager Game => GameObject.FindObjectOfType<GameManager>();
    static bool[] Shown(params GameObject[] panels) => panels.Select(p => p.activeSelf).ToArray();

    [Fact]
    public void The_menu_shows_its_panels_and_continue_only_with_saved_progress()
    {
        Load("Menu");
        // Continue is hidden because no MissionProgress has been saved yet.
        Assert.Equal(new[] { true, false, false, false }, Shown(Menu.popupMainMenu, Menu.popupLevels, Menu.popupShop, Menu.buttonContinue));
        Tap("Play");
        Assert.Equal(new[] { false, true, false }, Shown(Menu.popupMainMenu, Menu.popupLevels, Menu.popupShop));
        Tap("Back");
        Tap("Shop");
        Assert.Equal(new[] { false, false, true, true }, Shown(Menu.popupMainMenu, Menu.popupLevels, Menu.popupShop, Menu.popupShopADD));
        Tap("WatchAd");
        // The ad reward of 100 comes from the reward1 value that SceneTest writes into sdk.json.
        // Both the shown balance and the scores pref receive it.
        Assert.Equal(("100", 100), (Menu.GetComponentInChildren<TextScores>().GetComponent<Text>().text, PlayerPrefs.GetInt("scores")));
        Tap("Back");
        Assert.True(Menu.popupMainMenu.activeSelf);
        // A saved MissionProgress is what makes Continue appear on the next menu load.
        PlayerPrefs.SetFloat("MissionProgress", 0.6f);
        Load("Menu");
        Assert.True(Menu.buttonContinue.activeSelf);
    }

    [Fact]
    public void A_new_game_wipes_the_save_and_continue_keeps_it()
    {
        PlayerPrefs.SetInt("scores", 70);
        PlayerPrefs.SetFloat("MissionProgress", 0.8f);
        Load("Menu");
        Tap("Continue");
        // Continue loads the saved scores and progress unchanged.
        Assert.Equal((70, 0.8f), (Game.Scores, Find<Game2D.Game.MissionManager>().progressImage.fillAmount));
        Tap("Pause");
        Tap("ToMenu");
        Tap("Play");
        Tap("NewGame");
        // NewGame resets scores to 0 and progress to the starting 0.4.
        Assert.Equal((0, 0.4f), (Game.Scores, Find<Game2D.Game.MissionManager>().progressImage.fillAmount));
    }

    [Fact]
    public void Clearing_prefs_from_the_menu_or_the_sdk_reloads_the_menu_without_the_save()
    {
        PlayerPrefs.SetInt("scores", 70);
        Load("Menu");
        var menu = Menu;
        Tap("ClearProgress");
        // ClearProgress reloads the menu, so the old MenuManager is destroyed and the new one
        // reads 0 scores.
        Assert.False(menu);
        Assert.Equal(0, Menu.Scores);
        PlayerPrefs.SetInt("scores", 70);
        menu = Menu;
        Vkysp5625RD7546XYlogjb5676CxsPx.ClearPrefs();
        // The SDK clear takes effect only after a frame, by which point the menu has been reloaded
        // and the pref is gone.
        Host.Frame();
        Assert.False(menu);
        Assert.Equal(0, PlayerPrefs.GetInt("scores", 0));
    }

    [Fact]
    public void Money_is_added_spent_and_refused_with_the_no_money_popup_while_the_balance_text_follows()
    {
        LoadGame();
        var balance = Game.GetComponentInChildren<TextScores>().GetComponent<Text>();
        Game.AddMoney(30);
        Assert.Equal(("30", 30), (balance.text, PlayerPrefs.GetInt("scores")));
        Assert.True(Game.Buy(20));
        Assert.Equal("10", balance.text);
        Assert.False(Game.Buy(20));
        // A refused purchase leaves the balance as it was, opens the no-money popup and stops
        // time.
        Assert.Equal(("10", true, 0f), (balance.text, Game.popupNoMoney.activeSelf, Time.timeScale));
        // The refusal is also reported to analytics, which shows in the log.
        Assert.Contains("Analytics: NoMoney(GameWindow)", log.ToString());
        Tap("CloseNoMoney");
        Assert.Equal((false, 1f), (Game.popupNoMoney.activeSelf, Time.timeScale));
    }

    [Fact]
    public void Every_button_plays_the_click_sound()
    {
        Host.LoadScene("Menu");
        // Buttons carrying ShowItemElem are left out, and the true argument includes inactive
        // buttons.
        foreach (var button in Menu.GetComponentsInChildren<Button>(true).Where(b => !b.GetComponent<ShowItemElem>()))
        {
            // Clearing the clip first proves that this button, and not an earlier one, set the
            // click sound.
            Menu.clickAudioSourse.clip = null;
            button.onClick.Invoke();
            Assert.Same(Menu.buttonClikSound, Menu.clickAudioSourse.clip);
        }
    }

    [Fact]
    public void The_game_shop_and_pause_stop_time_and_the_pause_menu_restarts_or_goes_back_to_the_menu_or_its_shop()
    {
        LoadGame();
        Tap("Shop");
        Assert.Equal(new[] { true, false }, Shown(Game.popupShop, Game.popupGameUi));
        Assert.Equal(0f, Time.timeScale);
        Tap("CloseShop");
        Assert.Equal(new[] { false, true }, Shown(Game.popupShop, Game.popupGameUi));
        Assert.Equal(1f, Time.timeScale);
        // Opening the shop pauses ads and logs analytics, and closing it flags the game scene and
        // restarts ads, in exactly this order.
        Assert.Contains("Ads: PauseIntervalAd\nAnalytics: TapShop(GameWindow)\nAds: SetGameSceneFlag True\nAds: StartIntervalAd", log.ToString().Replace("\r", ""));
        Tap("Pause");
        // Pause also shows the more-games panel and stops time.
        Assert.Equal((true, true, 0f), (Game.popupPause.activeSelf, Game.popupMoreGames.activeSelf, Time.timeScale));
        Tap("Resume");
        Assert.Equal((false, 1f), (Game.popupPause.activeSelf, Time.timeScale));
        var game = Game;
        Tap("Pause");
        Tap("Restart");
        // Restart destroys the old GameManager, restores time and sets the ResetProgress pref to
        // 1.
        Assert.Equal((false, 1f, 1), ((bool)game, Time.timeScale, PlayerPrefs.GetInt("ResetProgress")));
        Tap("Pause");
        Tap("ToMenuShop");
        // ToMenuShop lands on the menu's shop panel instead of the main panel.
        Assert.Equal(new[] { false, true }, Shown(Menu.popupMainMenu, Menu.popupShop));
        Tap("Back");
        Tap("Play");
        Tap("NewGame");
        Tap("Pause");
        Tap("ToMenu");
        Assert.True(Menu.popupMainMenu.activeSelf);
    }

    [Fact]
    public void Cuebiq_starts_once_on_the_age_gate_and_only_with_a_key()
    {
        Load("Menu");
        EventManager.TriggerEvent("StartAgeDependentPlugins");
        // Without a key in the SDK settings, no Android call is logged.
        Assert.DoesNotContain("Android", log.ToString());
        File.WriteAllText(Preferences.KeyValueStore.path, "{\"DFAipbBj4615cmTI7465L6844\": \"k1\"}");
        // The menu is reloaded so that it reads the settings file that now holds the key k1.
        Load("Menu");
        EventManager.TriggerEvent("StartAgeDependentPlugins");
        EventManager.TriggerEvent("StartAgeDependentPlugins");
        // Two triggers still produce exactly one initialize call, and that call passes k1.
        Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("Android: com.cuebiq.cuebiqsdk.CuebiqSDK.initialize(") && l.Contains(", k1)"));
    }

    [Fact]
    public void A_race_part_draws_its_path_from_the_points_local_positions()
    {
        var root = Scenes.Root("Root");
        var race = Scenes.Add<RicePart>("Race", root);
        var points = new[] { new Vector3(1, 2, 0), new Vector3(3, -1, 0) }.Select(p => { var t = Scenes.Go("Point", race.transform).transform; t.localPosition = p; return t; }).ToArray();
        race.allPath = new System.Collections.Generic.List<RicePart.TransformPath> { new RicePart.TransformPath { path = points } };
        root.gameObject.SetActive(true);
        race.SetLineParam(new Material(), 0.2f);
        race.GenerateRace(false, default);
        var line = race.GetComponent<LineRenderer>();
        // Generating with false leaves the line with no points.
        Assert.Equal(0, line.positionCount);
        race.GenerateRace(true, default);
        Assert.Equal(points.Select(p => p.localPosition), new[] { line.GetPosition(0), line.GetPosition(1) });
        // With true the line takes the path points' local positions, a width multiplier of 0.2 and
        // local space.
        Assert.Equal((0.2f, false), (line.widthMultiplier, line.useWorldSpace));
    }

    [Fact]
    public void Fill_bar_scroll_cooldown_and_map_camera_do_what_they_say()
    {
        var root = Scenes.Root("Root");
        var bar = Scenes.Go("Bar", root).AddComponent<FillBar>();
        bar.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 10);
        var scroll = Scenes.Add<ScrollMove>("Scroll", root);
        scroll.scrollbar = Scenes.Add<Scrollbar>("Scrollbar", root);
        var cooldown = Scenes.Tap("Booster", root).gameObject.AddComponent<btnCd>();
        cooldown.gameObject.AddComponent<Image>();
        var camera = Scenes.Add<MapCamera>("Camera", root);
        camera.targert = Scenes.Go("Target", root).transform;
        camera.targert.position = new Vector3(2, 3, 0);
        root.gameObject.SetActive(true);
        bar.FillAmount = 0.25f;
        // The bar shifts left by the unfilled part of its 400 width: (1 - 0.25) * 400 = 300, so x
        // is -300. A fill of 2 is clamped to full, which gives x 0.
        Assert.Equal(-300, bar.GetComponent<RectTransform>().anchoredPosition.x);
        bar.FillAmount = 2;
        Assert.Equal(0, bar.GetComponent<RectTransform>().anchoredPosition.x);
        scroll.scrollbar.value = 0.995f;
        scroll.MoveSciler(0.01f);
        Host.Run(0.1f);
        // Scrolling up from 0.995 by 0.01 stops at 1.
        Assert.Equal(1, scroll.scrollbar.value);
        scroll.MoveSciler(-0.3f);
        Host.Run(0.1f);
        scroll.StopMove();
        Host.Run(0.1f);
        // After StopMove the value stays where it is, so the 0.1 s that follows leaves it at 0.4.
        Assert.Equal(0.4f, scroll.scrollbar.value, 4);
        // The camera follows the target's x and y, at z -10.
        Assert.Equal(new Vector3(2, 3, -10), camera.transform.position);
        Time.timeScale = 0;
        cooldown.SetTimer(10);
        Host.Run(6);
        Assert.False(cooldown.GetComponent<Button>().interactable);
        // A timeScale of 0 does not stop the cooldown. After 6 s of 10 the fill is 0.6 and the
        // button is disabled, and after 10.1 s the button is usable again with a full fill.
        Assert.Equal(0.6f, cooldown.GetComponent<Image>().fillAmount, 3);
        Host.Run(4.1f);
        Assert.Equal((true, 1f), (cooldown.GetComponent<Button>().interactable, cooldown.GetComponent<Image>().fillAmount));
    }
}
