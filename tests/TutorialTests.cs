/*
 * Tests the tutorial: buttons carrying TutorSendClick, awaited clicks that run a step, and windows
 * shown only once per player. Each test uses a restart through LoadGame to show whether the step
 * reached was saved.
 */
using System.Linq;
using Game2D.Game;
using Game2D.Tutor;
using Game2D.UI;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : SceneTest
{
    [Fact]
    public void A_tutorial_button_reports_each_tap_once_and_to_the_tutorial_only()
    {
        var root = Scenes.Root("Root");
        var tutor = Scenes.Add<TutorialController>("Tutorial", root);
        var marker = Scenes.Go("Marker", root);
        var windows = new[] { Scenes.Go("First", root), Scenes.Go("Second", root, false), Scenes.Go("Third", root, false) };
        tutor.steps = windows.Select(w => new TutorialController.TutorStep { window = w, action = new UnityEngine.Events.UnityEvent() }).ToArray();
        var button = Scenes.Tap("Next", root);
        // This persistent listener would hide the marker if the button's own click ran it.
        UnityEventTools.AddBoolPersistentListener(button.onClick, marker.SetActive, false);
        button.gameObject.AddComponent<TutorSendClick>();
        root.gameObject.SetActive(true);
        Host.Frame();
        Tap("Next");
        // One tap moves exactly one step, so the second window shows and the third does not. The
        // marker stays visible, so the button's own listener did not run.
        Assert.Equal((true, false, true), (windows[1].activeSelf, windows[2].activeSelf, marker.activeSelf));
    }

    [Fact]
    public void The_awaited_tap_runs_its_step_and_a_restart_resumes_at_the_saved_step()
    {
        var missions = LoadGame();
        Tap("Shop");
        // Reporting the awaited click brings up the Next prompt while the shop is still open.
        TutorialController.Instance.ClickAnyItem(ClickType.showMission, null);
        Assert.Equal((true, false), (GameObject.FindObjectOfType<GameManager>().popupShop.activeSelf, missions.missionWindows.activeSelf));
        Tap("Next");
        // Tapping Next closes the shop, restores time and leaves a mission in the scene.
        Assert.Equal((false, 1f), (Find<GameManager>().popupShop.activeSelf, Time.timeScale));
        Assert.NotNull(Find<Mission>());
        LoadGame();
        // After a restart the step has been passed, so no Next button is found.
        Assert.False(Player.Click("Next"));
        missions = LoadGame();
        missions.GenerateMission();
        Tap("Open");
        // Tapping Open opens the mission window and stops time.
        Assert.Equal((true, 0f), (missions.missionWindows.activeSelf, Time.timeScale));
        LoadGame();
        Assert.False(Player.Click("Open"));
    }

    [Fact]
    public void The_aid_window_is_shown_once_per_player()
    {
        LoadGame();
        var aid = TutorialController.Instance.typeWindows[0];
        TutorialController.Instance.ShowTutorType(TutorialController.WindowsType.aid);
        Assert.True(aid.activeSelf);
        Tap("CloseAid");
        LoadGame();
        TutorialController.Instance.ShowTutorType(TutorialController.WindowsType.aid);
        // Once the aid window has been closed, it is not shown again after a reload.
        Assert.False(TutorialController.Instance.typeWindows[0].activeSelf);
    }
}
