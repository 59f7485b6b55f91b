/*
 * Tests mission generation, timing, sending and results in the Game scene. Open fixes each mission
 * option array to one choice so the strength is known. It then opens the window through
 * OnPointerDown and picks crew by their order among People(Clone). DriveTime steps frames until
 * the mission object is destroyed. The main outputs checked are scores and
 * progressImage.fillAmount, which starts at 0.4 and moves by 0.2 for each result.
 */
using System.Collections.Generic;
using System.Linq;
using Game2D.Game;
using Game2D.Shop;
using Game2D.UI;
using UnityEngine;
using Xunit;
using static Game2D.Game.MissionManager;

public class MissionTests : SceneTest
{
    /// <summary>A mission of the given strength, opened, with those crew members (from 1) picked.</summary>
    static Mission Open(MissionManager missions, float strength, params int[] crew)
    {
        // Only the people-count option carries strength, and type and situation add 0, so the
        // mission's strength equals the given value.
        missions.missionPeopleCount = new[] { new MissionParam("Suspect", strength) };
        missions.missionType = new[] { new MissionParam("Theft", 0) };
        missions.missionSituation = new[] { new MissionParam("Night", 0) };
        var mission = missions.GenerateMission();
        // Calling OnPointerDown directly opens the mission window, as a tap on the mission does.
        mission.OnPointerDown(null);
        foreach (int man in crew) Tap("People(Clone)", man);
        return mission;
    }

    static float DriveTime(Mission mission)
    {
        float time = 0;
        // The mission converts to false once destroyed, so the loop sums Host.step for each frame
        // until then. The mission must be destroyed at some point, or the loop does not end.
        for (; mission; time += Host.step) Host.Frame();
        return time;
    }

    [Fact]
    public void A_mission_is_generated_at_a_free_crime_point_only()
    {
        var missions = LoadGame();
        var made = missions.crimePoint.Select(_ => missions.GenerateMission()).ToList();
        // Ordering both sides by hash code compares them as sets: each crime point gets exactly
        // one mission, placed at its position.
        Assert.Equal(missions.crimePoint.OrderBy(p => p.GetHashCode()), made.Select(m => m.wakeUpTransform).OrderBy(p => p.GetHashCode()));
        Assert.All(made, m => Assert.Equal(m.wakeUpTransform.position, m.transform.position));
        // With every point taken, a further call returns null and logs its warning.
        Assert.Null(missions.GenerateMission());
        Assert.Contains("Не найдены свободные позиции", log.ToString());
    }

    [Fact]
    public void A_mission_whose_timer_runs_out_fails_and_lowers_progress()
    {
        var missions = LoadGame();
        var mission = missions.GenerateMission();
        // At 29 s the mission still exists and progress is still the starting 0.4. By 46 s it has
        // expired, and the failure drops progress by 0.2, to 0.2.
        Host.Run(29);
        Assert.True(mission);
        Assert.Equal(0.4f, missions.progressImage.fillAmount);
        Host.Run(17);
        Assert.False(mission);
        Assert.Equal(0.2f, missions.progressImage.fillAmount, 4);
    }

    [Fact]
    public void A_tapped_mission_opens_its_paused_window_and_sends_only_with_crew()
    {
        var missions = LoadGame();
        missions.GenerateMission();
        Tap("Mission(Clone)");
        Assert.Equal((0f, true), (Time.timeScale, missions.missionWindows.activeSelf));
        // Each of the three mission texts must match the disc of exactly one option in its array,
        // which recovers the options that were chosen.
        var values = new[] { missions.missionPeopleCount, missions.missionType, missions.missionSituation }
            .Select((options, i) => options.Single(p => p.disc == missions.missionTexts[i].text)).ToList();
        Assert.Equal(missions.allDiffImage[System.Array.IndexOf(missions.missionType, values[1])], missions.diffImage.sprite);
        // The shown strength is the sum of the three options' strong values times 100.
        Assert.Equal((values.Sum(p => p.strong) * 100f).ToString(), missions.missionStrong.text);
        Assert.False(missions.sendCarToMis.interactable);
        Tap("People(Clone)");
        Assert.True(missions.sendCarToMis.interactable);
        // The second tap unpicks the only person, so sending is blocked again.
        Tap("People(Clone)");
        Assert.False(missions.sendCarToMis.interactable);
        Tap("CloseMission");
        Assert.Equal((1f, false), (Time.timeScale, missions.missionWindows.activeSelf));
    }

    [Fact]
    public void A_sent_car_takes_the_way_in_the_drive_time_that_vests_and_the_speed_booster_shorten()
    {
        var missions = LoadGame();
        var mission = Open(missions, 0.1f, 1);
        Tap("SendCar");
        var car = Find<Car>();
        var way = Find<RoadManager>().GetWayToTarget(mission.transform.position, out _);
        // With one person and no boosters the trip takes about 10 s, and the car stops at the last
        // waypoint of the road's way.
        Assert.InRange(DriveTime(mission), 9.8f, 10.2f);
        Assert.Equal(way.Last().position, car.transform.position);
        // Waits out the first trip before the second mission is opened.
        Host.Run(11);
        PeopleManager.Instance.peoples[1].param.perks[2] = true;
        mission = Open(missions, 0.1f, 1, 2);
        Tap("Speed");
        Tap("SendCar");
        // Perk 2 on the second person and the Speed booster each scale the time by 0.66: 10 * 0.66
        // * 0.66 ≈ 4.36 s, checked to within 0.2 s.
        Assert.InRange(DriveTime(mission), 10 * 0.66f * 0.66f - 0.2f, 10 * 0.66f * 0.66f + 0.2f);
    }

    [Fact]
    public void The_crew_force_against_the_mission_strength_decides_the_result_and_the_swat_booster_halves_it()
    {
        var missions = LoadGame();
        var game = Find<GameManager>();
        var won = Open(missions, 0.4f, 1);
        Tap("SendCar");
        Host.Run(10.2f);
        Assert.False(won);
        // The 0.4 mission is won, giving 50 scores and progress 0.4 + 0.2 = 0.6.
        Assert.Equal((50, 0.6f), (game.Scores, missions.progressImage.fillAmount));
        Open(missions, 0.8f, 2);
        Tap("SendCar");
        Host.Run(10.2f);
        Assert.Equal(50, game.Scores);
        // The 0.8 mission is lost, so scores stay at 50 and progress falls back to 0.4.
        Assert.Equal(0.4f, missions.progressImage.fillAmount, 4);
        Open(missions, 0.8f, 3);
        // Swat halves the 0.8 strength, so the same single pick now wins: scores reach 100 and
        // progress 0.6.
        Tap("Swat");
        Tap("SendCar");
        Host.Run(10.2f);
        Assert.Equal(100, game.Scores);
        Assert.Equal(0.6f, missions.progressImage.fillAmount, 4);
    }

    [Fact]
    public void A_crew_that_won_comes_home_free_and_one_that_failed_is_injured_or_killed()
    {
        var missions = LoadGame();
        var officer = PeopleManager.Instance.peoples[0];
        Open(missions, 0.4f, 1);
        Tap("SendCar");
        // 20.2 s covers the trip out and back. On return the officer is free with one completed
        // mission, the car is gone and the count is already saved to people0.sav.
        Host.Run(20.2f);
        Assert.Equal((People.StatePeople.free, 1), (officer.State, officer.param.missoinCompeted));
        Assert.Null(Find<Car>());
        Assert.Equal(1, PeopleParam.Load(System.IO.Path.Combine(Application.persistentDataPath, "people0.sav")).missoinCompeted);
        // A chanceToDie of 0 makes the lost mission injure rather than kill, and the injury also
        // shows the tutorial window at typeWindows[0].
        ShopController.Instance.playParam.chanceToDie = 0;
        Open(missions, 0.8f, 1);
        Tap("SendCar");
        Host.Run(20.2f);
        Assert.Equal(People.StatePeople.injured, officer.State);
        Assert.True(GameObject.FindObjectOfType<Game2D.Tutor.TutorialController>().typeWindows[0].activeSelf);
        // A chanceToDie of 2 makes the lost mission kill the second person.
        ShopController.Instance.playParam.chanceToDie = 2;
        Open(missions, 0.8f, 1, 2);
        Tap("SendCar");
        Host.Run(20.2f);
        Assert.Equal(People.StatePeople.kill, PeopleManager.Instance.peoples[1].State);
    }

    [Fact]
    public void Progress_above_one_wins_with_a_score_out_of_1000_and_at_zero_loses()
    {
        var missions = LoadGame();
        var game = Find<GameManager>();
        missions.BtnDebugCompleteMission(false);
        // Progress starts at 0.4. One loss gives 0.2 and four wins give 1.0, which does not win
        // yet.
        for (int i = 0; i < 4; i++) missions.BtnDebugCompleteMission(true);
        Assert.False(game.popupWin.activeSelf);
        // The fifth win reaches 1.2, above one, which opens the win popup, stops time and leaves
        // MissionAll at 0.
        missions.BtnDebugCompleteMission(true);
        Assert.Equal((true, 0f, "833/1000"), (game.popupWin.activeSelf, Time.timeScale, game.winInfo.meshTextMoney.text));
        Assert.Equal(0, PlayerPrefs.GetInt("MissionAll"));
        missions = LoadGame();
        missions.BtnDebugCompleteMission(false);
        // Two losses take 0.4 down to 0, which opens the lose popup.
        missions.BtnDebugCompleteMission(false);
        // GameManager is fetched again because LoadGame loaded a new scene.
        Assert.True(game = Find<GameManager>());
        Assert.Equal((true, 0f), (game.popupLose.activeSelf, Time.timeScale));
        Tap("CloseLose");
        Assert.Equal((false, false, 1f), (game.popupLose.activeSelf, game.popupMoreGames.activeSelf, Time.timeScale));
    }

    [Fact]
    public void The_road_way_runs_from_the_start_to_the_waypoint_nearest_the_target_past_colliders_off_the_road()
    {
        new GameObject("Blocker").AddComponent<BoxCollider2D>().transform.position = new Vector3(1.5f, 0, 0);
        // On a bare road the blocker at x 1.5 is off the waypoints, so the way to x 3 still
        // measures 3.
        Scenes.BuildRoad().GetWayToTarget(new Vector3(3, 0, 0), out float distance);
        Assert.Equal(3, distance, 4);
        LoadGame();
        var road = Find<RoadManager>();
        var way = road.GetWayToTarget(new Vector3(6.2f, 5.6f, 0), out distance);
        Assert.Equal(road.startPoint, way[0]);
        // The way ends at the waypoint nearest the target, (6, 6), and has 5 points 3 apart, so
        // its distance is 4 * 3 = 12.
        Assert.Equal(new Vector3(6, 6, 0), way.Last().position);
        Assert.Equal(5, way.Count);
        Assert.All(way.Zip(way.Skip(1)), step => Assert.Equal(3, Vector2.Distance(step.First.position, step.Second.position), 4));
        Assert.Equal(12, distance, 4);
    }
}
