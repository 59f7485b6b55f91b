// The scenes as loading them would give them: each built under an inactive root that is then
// activated, prefabs under an inactive holder, buttons wired with persistent listeners as a scene
// file wires them, and the road's way tree made by RoadManager's editor buttons.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game2D.Game;
using Game2D.Shop;
using Game2D.Tutor;
using Game2D.UI;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Host.scenes["Menu"] = Menu;
        Host.scenes["Game"] = Game;
        // Layer 8 is named Race here because BuildRoad looks the waypoints' layer up by that name.
        // Program calls Register before the first LoadScene, so the name is set before any scene
        // is built.
        LayerMask.names[8] = "Race";
    }

    public static GameObject Go(string name, Transform parent, bool active = true)
    {
        // Every object gets a RectTransform, as a UI object would. An object made with active
        // false stays off even after its scene root is activated, which is how popups and windows
        // start hidden until something shows them.
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Go(name, parent, active).AddComponent<T>();

    public static Text Label(string name, Transform parent, string text)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// With a null call the button gets no listener. The typed overloads below build on that and
    /// add a single listener that carries a fixed argument, as a scene file stores it.
    /// </summary>
    public static Button Tap(string name, Transform parent, UnityAction call = null)
    {
        var button = Add<Button>(name, parent);
        if (call != null) UnityEventTools.AddPersistentListener(button.onClick, call);
        return button;
    }

    public static Button Tap(string name, Transform parent, UnityAction<int> call, int argument)
    {
        var button = Tap(name, parent);
        UnityEventTools.AddIntPersistentListener(button.onClick, call, argument);
        return button;
    }

    public static Button Tap(string name, Transform parent, UnityAction<bool> call, bool argument)
    {
        var button = Tap(name, parent);
        UnityEventTools.AddBoolPersistentListener(button.onClick, call, argument);
        return button;
    }

    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();

    /// <summary>
    /// The root starts inactive so that everything beneath it can be wired before it comes alive;
    /// Menu and Game activate it as their last step.
    /// </summary>
    public static Transform Root(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        return root.transform;
    }

    /// <summary>The scene manager with its sounds, popups, balance text and shop; both scenes have them.</summary>
    static T Manager<T>(Transform root, out Transform canvas, out GameObject shopWindow) where T : BaseSceneManager
    {
        // In both scenes the scene manager, its click AudioSource, the ShopController and the shop
        // window sit on or under one Canvas object, which Menu and Game get back as canvas.
        canvas = Go("Canvas", root).transform;
        var manager = canvas.gameObject.AddComponent<T>();
        manager.balanceSheetSerialized = "balance";
        manager.clickAudioSourse = canvas.gameObject.AddComponent<AudioSource>();
        manager.buttonClikSound = new AudioClip { name = "click" };
        manager.popupLoading = Label("Loading", canvas, "Loading...").gameObject;
        manager.popupNoMoney = Go("NoMoney", canvas, false);
        Label("NoMoneyText", manager.popupNoMoney.transform, "Not enough money");
        Tap("CloseNoMoney", manager.popupNoMoney.transform, manager.CloseNoMoney);
        Label("Balance", canvas, "").gameObject.AddComponent<TextScores>();

        var shop = canvas.gameObject.AddComponent<ShopController>();
        // Of these values, PeopleManager.SpawnPeople reads carCount and startCarStrong. With 4 it
        // spawns four crew members, loading people0.sav to people3.sav, and gives each a
        // startStrong of 0.3.
        shop.playParam = new PlayParam
        {
            carCount = 4, startCarStrong = 0.3f, timerMission = 30, timeToDrive = 10, timerWound = 20,
            timerForNextMisson = 15, chanceToAddPerk = 0.1f, chanceForGenerateMission = 0.5f, chanceDrink = 0.1f,
            chanceToDie = 0.3f, valueWinMission = 1, addValueYes = 0.2f, addValueNo = 0.2f, starValue = 0.4f, missionReward = 50
        };
        shopWindow = Go("ShopWindow", canvas);
        var panel = Add<ShowItemShopBase>("Items", shopWindow.transform);
        // The tile prefab is a child of the panel it fills. It carries name, cost and count
        // labels, plus one object each for the locked, unlocked and selected looks.
        var tile = panel.prefab = Add<ShowItemElem>("Item", panel.transform);
        tile.name = Label("Name", tile.transform, "");
        tile.costText = Label("Cost", tile.transform, "");
        tile.countText = Label("Count", tile.transform, "");
        tile.closeObj = new[] { Label("Locked", tile.transform, "Locked").gameObject };
        tile.openObj = new[] { Label("Unlocked", tile.transform, "Unlocked").gameObject };
        tile.selectObj = new[] { Label("Selected", tile.transform, "Selected").gameObject };
        // There is only one tab. ShopController.Start initializes and shows every tab before it
        // raises onLoad, and onLoad is what makes PeopleManager spawn the crew.
        shop.tabs = new[] { new ShopTab { name = "Items", itemShopPanel = panel, useCloud = true } };
        return manager;
    }

    static void Menu()
    {
        var root = Root("Menu");
        var menu = Manager<MenuManager>(root, out var canvas, out var shopWindow);
        menu.popupMainMenu = Go("MainMenu", canvas);
        Label("Title", menu.popupMainMenu.transform, "Police Dispatch");
        Tap("Play", menu.popupMainMenu.transform, menu.btnLevels);
        // Continue and NewGame both call StartLevel, with the fixed arguments 1 and 0 stored on
        // their listeners.
        menu.buttonContinue = Tap("Continue", menu.popupMainMenu.transform, menu.StartLevel, 1).gameObject;
        Tap("Shop", menu.popupMainMenu.transform, menu.btnShop);
        Tap("ClearProgress", menu.popupMainMenu.transform, menu.ClearPrefs);
        Tap("Quit", menu.popupMainMenu.transform, menu.btnQuit);
        menu.popupLevels = Go("Levels", canvas, false);
        Tap("NewGame", menu.popupLevels.transform, menu.StartLevel, 0);
        Tap("Back", menu.popupLevels.transform, menu.btnMenu);
        menu.popupShop = shopWindow;
        // Levels and the shop window each have a button named Back. Player.Look numbers same-named
        // objects only among the active ones, so with one of these windows showing, "click Back"
        // reaches it without a number.
        Tap("Back", shopWindow.transform, menu.btnMenu);
        menu.popupShopADD = Go("ShopAds", canvas, false);
        Tap("WatchAd", menu.popupShopADD.transform, menu.AddReward);
        Add<CuebiqInit>("Cuebiq", root);
        root.gameObject.SetActive(true);
    }

    static MissionManager.MissionParam[] Params(params (string disc, float strong)[] values) =>
        values.Select(v => new MissionManager.MissionParam(v.disc, v.strong)).ToArray();

    static void Game()
    {
        var road = BuildRoad();
        var root = Root("Game");
        road.transform.SetParent(root);
        var game = Manager<GameManager>(root, out var canvas, out var shopWindow);
        game.popupShop = shopWindow;
        // btnShop serves both directions through its bool: Shop passes true and CloseShop passes
        // false. ButtonPause is paired the same way with Pause and Resume.
        Tap("CloseShop", shopWindow.transform, game.btnShop, false);
        game.musicSource = Add<AudioSource>("Music", canvas);
        game.winSound = new AudioClip { name = "win" };
        game.loseSound = new AudioClip { name = "lose" };
        game.timerSound = new AudioClip { name = "timer" };

        var missions = Add<MissionManager>("Missions", root);
        var ui = game.popupGameUi = Go("GameUi", canvas);
        Tap("Shop", ui.transform, game.btnShop, true);
        Tap("Pause", ui.transform, game.ButtonPause, true);
        missions.progressImage = Add<Image>("Progress", ui.transform);
        missions.startProgressColor = Color.red;
        missions.endProgressColor = new Color(0, 1, 0);
        // Booster 1 is the Swat button and booster 2 the Speed button. Each gets two persistent
        // listeners, UseBooster with its number and then btnCd.SetTimer with 30, and a tap invokes
        // them in that order.
        for (int booster = 1; booster <= 2; booster++)
        {
            var button = Tap(booster == 1 ? "Swat" : "Speed", ui.transform, missions.UseBooster, booster);
            button.gameObject.AddComponent<Image>();
            UnityEventTools.AddFloatPersistentListener(button.onClick, button.gameObject.AddComponent<btnCd>().SetTimer, 30);
        }
        var crew = Go("Crew", ui.transform).transform;

        var window = missions.missionWindows = Go("MissionWindow", ui.transform, false);
        missions.missionTexts = new[] { Label("Suspects", window.transform, ""), Label("Crime", window.transform, ""), Label("Situation", window.transform, "") };
        missions.missionStrong = Label("MissionStrength", window.transform, "");
        missions.diffImage = Add<Image>("Difficulty", window.transform);
        missions.closeMission = Tap("CloseMission", window.transform);
        missions.sendCarToMis = Tap("SendCar", window.transform);
        missions.missionPeopleCount = Params(("One suspect", 0.1f), ("A gang of three", 0.3f));
        missions.missionType = Params(("Theft", 0.1f), ("Robbery", 0.2f), ("Hostage taking", 0.4f));
        missions.missionSituation = Params(("By day", 0.05f), ("At night", 0.15f));
        missions.allDiffImage = Sprites("easy", "medium", "hard");
        missions.missionRandomTimes = new[] { 1f, 1.5f };
        missions.completeAudio = new AudioClip { name = "complete" };
        missions.startMissionAudio = new AudioClip { name = "start" };
        missions.sendCarSound = new AudioClip { name = "siren" };
        missions.generateAudio = new AudioClip { name = "call" };
        missions.faleAudio = new AudioClip { name = "fail" };
        // Each crime point is half a unit off a waypoint of BuildRoad's grid. For example, (6,
        // 6.5) lies above the waypoint at (6, 6) and (6.5, 0) beside the one at (6, 0), outside
        // their 0.5-wide colliders.
        missions.crimePoint = new[] { (6f, 6.5f), (0f, 6.5f), (6.5f, 0f), (3f, 3.5f) }
            .Select(p => { var point = Go("CrimePoint", root).transform; point.position = new Vector3(p.Item1, p.Item2, 0); return point; }).ToList();

        // The holder is inactive, so the Mission, Car and People templates under it never run
        // themselves. PeopleManager clones the People template into the active Crew container.
        var prefabs = Go("Prefabs", root, false).transform;
        missions.prefabMisson = Add<Mission>("Mission", prefabs);
        missions.carPrefab = Add<Car>("Car", prefabs);
        var man = Add<People>("People", prefabs);
        man.gameObject.AddComponent<Image>();
        UnityEventTools.AddPersistentListener(man.gameObject.AddComponent<Button>().onClick, man.Click);
        man.allImage = Sprites("officer");
        man.manNameText = Label("Name", man.transform, "");
        man.strongText = Label("Strength", man.transform, "");
        var states = new[] { "Free", "Drunk", "On a mission", "Injured", "Killed", "Selected" };
        // Each label is keyed by casting its index to People.StatePeople, so this array has to
        // follow that enum's order. "Free" becomes value 0 and "Selected" value 5, and
        // PeopleManager compares states against free and selected.
        man.stateGo = states.Select((s, i) => (s, i)).ToDictionary(s => (People.StatePeople)s.i, s => Label("State", man.transform, s.s).gameObject);

        var people = Add<PeopleManager>("PeopleManager", root);
        people.prefab = man;
        people.container = crew;
        // There is one Perk for each of the twelve PerkPeople values: drink gets 0.5 and every
        // other perk gets 1.5.
        people.perks = System.Enum.GetValues(typeof(PeopleManager.PerkPeople)).Cast<PeopleManager.PerkPeople>()
            .ToDictionary(p => p, p => new PeopleManager.Perk { value = p == PeopleManager.PerkPeople.drink ? 0.5f : 1.5f });

        var tutor = Add<TutorialController>("Tutorial", root);
        // Step one waits for a generateMission tap and then runs TutorGenerateMission; step two
        // waits for showMission and then runs TutorShowMission. Both windows start hidden, and
        // TutorialController shows the one at the saved index.
        tutor.steps = new[]
        {
            Step(canvas, "TutorStart", "Crimes appear on the map. Tap Next to take your first call.", "Next", ClickType.generateMission, missions.TutorGenerateMission),
            Step(canvas, "TutorMission", "A crime! Tap Open to see it, pick your crew and send the car.", "Open", ClickType.showMission, missions.TutorShowMission)
        };
        var aid = Go("AidWindow", canvas, false);
        Label("AidText", aid.transform, "Your crew came back hurt. Injured officers rest before they can work again.");
        UnityEventTools.AddBoolPersistentListener(Tap("CloseAid", aid.transform).onClick, aid.SetActive, false);
        // typeWindows is indexed by TutorialController.WindowsType, so the aid window has to sit
        // at index 0, the value of aid. CloseAid hides it with SetActive(false).
        tutor.typeWindows = new[] { aid };

        game.popupPause = Go("PauseWindow", canvas, false);
        Tap("Resume", game.popupPause.transform, game.ButtonPause, false);
        game.popupMoreGames = Go("MoreGames", canvas, false);
        Label("MoreGamesText", game.popupMoreGames.transform, "More games from us");
        game.popupWin = Go("WinWindow", canvas, false);
        game.winInfo = Label("Score", game.popupWin.transform, "").gameObject.AddComponent<InfoText>();
        game.winInfo.meshTextMoney = game.winInfo.GetComponent<Text>();
        game.popupLose = Go("LoseWindow", canvas, false);
        Label("LoseText", game.popupLose.transform, "The city fell to crime");
        Tap("CloseLose", game.popupLose.transform, game.CloseLoseWind);
        // The pause, win and lose windows each get their own Restart and ToMenu, and all three
        // start hidden. So the one showing is the only one Player.Look lists, and "click Restart"
        // needs no number.
        foreach (var popup in new[] { game.popupPause, game.popupWin, game.popupLose })
        {
            Tap("Restart", popup.transform, game.ButtonRestart);
            Tap("ToMenu", popup.transform, game.ButtonMainMenu, true);
        }
        Tap("ToMenuShop", game.popupPause.transform, game.ButtonMainMenu, false);
        root.gameObject.SetActive(true);
    }

    static TutorialController.TutorStep Step(Transform canvas, string name, string text, string button, ClickType click, UnityAction action)
    {
        var window = Go(name, canvas, false);
        Label("TutorText", window.transform, text);
        // The button's TutorSendClick carries the same ClickType as the step's waitClick.
        // ClickAnyItem advances only when the type it receives matches waitClick.
        Tap(button, window.transform).gameObject.AddComponent<TutorSendClick>().type = click;
        var step = new TutorialController.TutorStep { window = window, waitClick = click, action = new UnityEvent() };
        UnityEventTools.AddPersistentListener(step.action, action);
        return step;
    }

    /// <summary>
    /// Waypoints 3 apart on a 3 × 3 grid, each with a small collider tagged "Race" on the Race
    /// layer; the way tree is made by the editor's buttons, as the scene was saved with it.
    /// </summary>
    public static RoadManager BuildRoad()
    {
        var road = new GameObject("Road").AddComponent<RoadManager>();
        road.wayPoints = Enumerable.Range(0, 9).Select(i =>
        {
            var point = new GameObject("Waypoint") { tag = "Race", layer = LayerMask.NameToLayer("Race") };
            point.transform.SetParent(road.transform);
            // i % 3 gives the column and i / 3 the row, three units apart. For example, i = 5
            // lands at (6, 3), and the nine points cover 0 to 6 on both axes.
            point.transform.position = new Vector3(i % 3 * 3, i / 3 * 3, 0);
            point.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            return point.transform;
        }).ToArray();
        road.startPoint = road.wayPoints[0];
        // Both methods are looked up by name among non-public instance methods and run in this
        // order. If either were renamed or made public, GetMethod would return null and Invoke
        // would throw, so the Game scene would fail to build.
        foreach (var button in new[] { "CreateWayDictionary", "BuildTree" })
            typeof(RoadManager).GetMethod(button, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(road, null);
        return road;
    }
}
