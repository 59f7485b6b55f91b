/*
 * Checks the crew of the Game scene end to end. Each test loads the scene through LoadGame, then
 * changes a person's profile, perks or state, or the shared playParam chances. It then drives time
 * with Host.Run and asserts the person's state, strength text or survival. A profile survives a
 * reload only through SaveData, which the first and last tests use to show what a reload restores.
 */
using System.Linq;
using Game2D.Game;
using Game2D.Shop;
using UnityEngine;
using Xunit;
using State = Game2D.Game.People.StatePeople;

public class CrewTests : SceneTest
{
    [Fact]
    public void The_crew_is_spawned_with_the_saved_profiles()
    {
        LoadGame();
        var crew = PeopleManager.Instance.peoples;
        Assert.Equal(new[] { 0, 1, 2, 3 }, crew.Select(p => p.id));
        // Every fresh profile starts at strength 0.3, shown as "30", the strength times 100.
        Assert.All(crew, p => Assert.Equal((0.3f, "30", State.free), (p.startStrong, p.strongText.text, p.State)));
        Assert.Equal("officer", crew[0].mainImage.sprite.name);
        crew[1].param.missoinCompeted = 3;
        PeopleManager.Instance.SaveData(1);
        LoadGame();
        // Three completed missions add 0.1 each, so 0.3 + 0.3 = 0.6, which shows as "60" after the
        // reload.
        Assert.Equal("60", PeopleManager.Instance.peoples[1].strongText.text);
    }

    [Fact]
    public void Crew_are_picked_and_unpicked_only_while_a_mission_window_is_open()
    {
        var missions = LoadGame();
        // With no mission window open, a tap on a person changes nothing.
        Tap("People(Clone)");
        Assert.Equal(State.free, PeopleManager.Instance.peoples[0].State);
        missions.ShowMissionWindows(missions.GenerateMission());
        Tap("People(Clone)");
        // The number picks the second People(Clone), so the first two people are in manArrive in
        // tap order.
        Tap("People(Clone)", 2);
        Assert.Equal(PeopleManager.Instance.peoples.Take(2), missions.manArrive);
        Assert.Equal(State.selected, PeopleManager.Instance.peoples[0].State);
        // Tapping a person who is already picked unpicks them and takes them out of manArrive.
        Tap("People(Clone)");
        Assert.Equal((State.free, 1), (PeopleManager.Instance.peoples[0].State, missions.manArrive.Count));
        // Closing the mission window frees everyone who was picked.
        Tap("CloseMission");
        Assert.All(PeopleManager.Instance.peoples, p => Assert.Equal(State.free, p.State));
    }

    [Fact]
    public void Force_multiplies_the_perks_by_the_start_strength_and_adds_a_tenth_a_mission()
    {
        LoadGame();
        var officer = PeopleManager.Instance.peoples[0];
        foreach (int perk in new[] { 0, 2, 5, 9, 11 }) officer.param.perks[perk] = true;
        officer.param.missoinCompeted = 2;
        // With these perks and 2 missions the expected force is 1.5 * 1.5 * 0.3 = 0.675, plus 2 *
        // 0.1, giving 0.875, compared to 5 decimals.
        Assert.Equal(1.5f * 1.5f * 0.3f + 0.2f, officer.GetForce(), 5);
    }

    [Fact]
    public void A_free_person_rolls_for_drink_every_minute_by_the_drink_perk_and_works_again_after_the_wound_timer()
    {
        LoadGame();
        var crew = PeopleManager.Instance.peoples;
        ShopController.Instance.playParam.chanceDrink = 0.001f;
        PeopleManager.Instance.perks[PeopleManager.PerkPeople.drink].value = 0;
        crew[0].param.perks[5] = true;
        // With chanceDrink near zero and the drink perk's value at 0, only crew[0], the one given
        // perk 5, ends up drinking. At 59.8 s the first roll has not come yet, and 0.4 s later it
        // has.
        Host.Run(59.8f);
        Assert.Equal(State.free, crew[0].State);
        Host.Run(0.4f);
        Assert.Equal(new[] { State.drink, State.free }, new[] { crew[0].State, crew[1].State });
        // After 20.1 s more the wound timer has run out and the drinker is free again.
        Host.Run(20.1f);
        Assert.Equal(State.free, crew[0].State);
    }

    [Fact]
    public void Kid_frees_the_drunk_and_injured_only()
    {
        LoadGame();
        var crew = PeopleManager.Instance.peoples;
        crew[0].State = State.injured;
        crew[1].State = State.drink;
        crew[2].State = State.drive;
        // UseKid frees the injured and drunk people, while the one driving keeps its state.
        crew.ForEach(p => p.UseKid());
        Assert.Equal(new[] { State.free, State.free, State.drive }, crew.Take(3).Select(p => p.State));
    }

    [Fact]
    public void A_killed_person_stays_dead_dies_after_the_wound_timer_and_is_not_loaded_again()
    {
        LoadGame();
        var officer = PeopleManager.Instance.peoples[0];
        officer.param.missoinCompeted = 4;
        PeopleManager.Instance.SaveData(0);
        officer.State = State.kill;
        // Once a person is killed, neither setting free nor UseKid brings them back.
        officer.State = State.free;
        officer.UseKid();
        Assert.Equal(State.kill, officer.State);
        // The killed officer is destroyed after 20 / 1.5 ≈ 13.33 s. So 0.1 s before that the
        // object still exists, and 0.2 s later it is gone, since a destroyed Object converts to
        // false.
        Host.Run(20 / 1.5f - 0.1f);
        Assert.True(officer);
        Host.Run(0.2f);
        Assert.False(officer);
        Assert.Equal(3, PeopleManager.Instance.peoples.Count);
        LoadGame();
        // The profile saved with 4 missions is not restored, so the first person after the reload
        // has 0.
        Assert.Equal(0, PeopleManager.Instance.peoples[0].param.missoinCompeted);
    }
}
