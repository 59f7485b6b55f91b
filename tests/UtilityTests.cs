/*
 * Tests for the game's utility code, run against the scene test harness. Each test builds objects
 * with the Scenes helpers and activates the root before using components. Timed behaviour such as
 * message and info fades is checked by advancing time with Host.Run and reading text and alpha at
 * chosen points. Profile tests write to Application.persistentDataPath, and the asset-singleton
 * test counts initialisations through a static counter.
 */
using System.IO;
using System.Linq;
using Game2D.Game;
using Game2D.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Asset singleton used only by these tests; inits is static so it counts every InitSingleton call
/// across instances.
/// </summary>
public class TestBalance : ScriptableObjectSingleton<TestBalance>
{
    public int value;
    public static int inits;
    protected override void InitSingleton() => inits++;
}

public class UtilityTests : SceneTest
{
    [Fact]
    public void Array_extensions_pick_from_the_array()
    {
        int[] items = { 1, 2, 3, 4, 5 };
        Assert.Contains(items.RandomItem(), items);
        // Asking for 3 of 5 items must give 3 distinct values, both with and without the flag.
        var three = items.RandomArray(3);
        Assert.Equal(3, three.Distinct().Count());
        Assert.Equal(3, items.RandomArray(3, false).Distinct().Count());
        // Asking for more items than the array holds still returns that many, so repeats must be
        // allowed here.
        var many = items.RandomArray(8);
        Assert.Equal(8, many.Length);
        Assert.All(many, i => Assert.Contains(i, items));
        int[] withDefault = { 0, 1, 2 };
        // Over 10 draws of 2 from three items, the element 0 must come up at least once, so a
        // default value must not be excluded.
        Assert.Contains(0, Enumerable.Range(0, 10).SelectMany(_ => withDefault.RandomArray(2)));
        Assert.Contains(0, Enumerable.Range(0, 10).SelectMany(_ => withDefault.RandomArray(2, false)));
        // The generic Contains is expected to report false for null even though the array holds a
        // null.
        Assert.False(new string[] { "a", null }.Contains<string>(null));
        Assert.True(new[] { "a", "b" }.Contains<string>("b"));
        var root = Scenes.Root("Root");
        var children = new[] { Scenes.Go("A", root), Scenes.Go("B", root) };
        // Childs is expected to return the child transforms in creation order.
        Assert.Equal(children.Select(c => c.transform), root.Childs());
    }

    [Fact]
    public void A_scene_singleton_is_found_again_after_a_scene_load()
    {
        LoadGame();
        var first = MissionManager.Instance;
        LoadGame();
        // Unity's bool conversion makes a destroyed object false, so the old instance must be gone
        // after the reload.
        Assert.False(first);
        Assert.True(MissionManager.Instance);
        Assert.NotSame(first, MissionManager.Instance);
    }

    [Fact]
    public void An_asset_singleton_is_loaded_from_resources_until_cleared()
    {
        // Clearing first makes the test independent of any instance left by earlier tests.
        TestBalance.ClearInstance();
        int inits = TestBalance.inits;
        var first = TestBalance.Instance;
        Assert.Equal(5, first.value);
        Assert.Same(first, TestBalance.Instance);
        TestBalance.ClearInstance();
        Assert.NotSame(first, TestBalance.Instance);
        // Two inits: one for the first access and one for the reload after clearing.
        Assert.Equal(inits + 2, TestBalance.inits);
    }

    [Fact]
    public void A_profile_is_saved_and_loaded_and_fresh_when_there_is_none()
    {
        var path = Path.Combine(Application.persistentDataPath, "p.sav");
        var fresh = PeopleParam.Load(path);
        // With no saved file, Load returns a fresh profile with 12 perks and logs the not-found
        // message.
        Assert.Equal(12, fresh.perks.Length);
        Assert.Contains("Не найдены сохраненные данные", log.ToString());
        fresh.peopleName = "Ivan";
        fresh.perks[3] = true;
        fresh.missoinCompeted = 2;
        fresh.Save(path);
        var loaded = PeopleParam.Load(path);
        Assert.Equal(("Ivan", true, 2), (loaded.peopleName, loaded.perks[3], loaded.missoinCompeted));
    }

    [Fact]
    public void Messages_are_shown_one_at_a_time_fading_in_and_out()
    {
        var root = Scenes.Root("Root");
        var messages = Scenes.Add<MessagesController>("Messages", root);
        messages.textMassage = Scenes.Label("Text", root, "");
        root.gameObject.SetActive(true);
        messages.Add(MessagesController.Mas.AquaFull);
        messages.Add(MessagesController.Mas.fishGlad, " Nemo");
        Assert.Equal("Aquarium full", messages.textMassage.text);
        // At 0.25 s the first message is part way through fading in.
        Host.Run(0.25f);
        Assert.InRange(messages.textMassage.color.a, 0.3f, 0.7f);
        // At 2.75 s the first message is still shown and part way through fading out.
        Host.Run(2.5f);
        Assert.Equal("Aquarium full", messages.textMassage.text);
        Assert.InRange(messages.textMassage.color.a, 0.3f, 0.7f);
        Host.Run(0.4f);
        // Only after about 3.15 s does the second message replace the first, with the extra text
        // appended.
        Assert.Equal("  is happy! Nemo", messages.textMassage.text);
    }

    [Fact]
    public void Info_text_shows_its_info_then_fades_and_is_destroyed()
    {
        var root = Scenes.Root("Root");
        var info = Scenes.Add<InfoText>("Info", root);
        info.meshTextMoney = info.gameObject.AddComponent<Text>();
        info.closesGO = new[] { Scenes.Go("C0", root), Scenes.Go("C1", root, false) };
        info.openedGP = new[] { Scenes.Go("O0", root), Scenes.Go("O1", root, false) };
        root.gameObject.SetActive(true);
        info.ShowInfo("7/10", 1);
        Assert.Equal("7/10", info.meshTextMoney.text);
        // With index 1, O1 becomes active and O0 inactive, while the closed objects keep their
        // starting states.
        Assert.Equal(new[] { true, false, false, true }, info.closesGO.Concat(info.openedGP).Select(g => g.activeSelf));
        Host.Run(2.5f);
        Assert.InRange(info.meshTextMoney.color.a, 0.4f, 0.6f);
        Host.Run(0.6f);
        // After about 3.1 s the info object has faded and been destroyed.
        Assert.False(info);
    }

    [Fact]
    public void A_shop_tile_shows_its_state_and_reports_its_number()
    {
        var root = Scenes.Root("Root");
        var tile = Scenes.Add<ShowItemElem>("Tile", root);
        tile.openObj = new[] { Scenes.Go("Open", root) };
        tile.closeObj = new[] { Scenes.Go("Close", root) };
        tile.selectObj = new[] { Scenes.Go("Select", root) };
        root.gameObject.SetActive(true);
        tile.isOpen = true;
        tile.Show();
        Assert.Equal(new[] { true, false, false }, new[] { tile.openObj[0].activeSelf, tile.closeObj[0].activeSelf, tile.selectObj[0].activeSelf });
        tile.Select(true);
        // Selecting the tile disables its button but leaves the open and closed objects as Show
        // set them.
        Assert.False(tile.GetComponent<Button>().interactable);
        Assert.Equal((true, false), (tile.openObj[0].activeSelf, tile.closeObj[0].activeSelf));
        int clicked = -1;
        tile.number = 3;
        tile.click += n => clicked = n;
        // Invoking the button raises click with the tile's number.
        tile.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(3, clicked);
    }
}
