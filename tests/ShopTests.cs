/*
 * Tests the shop: how tabs turn sheet rows into item tiles, and how tapping a tile buys or selects
 * it. Shown reads one field from each tile of a panel as strings, so a whole panel can be compared
 * with one array. The first test builds a shop by hand with Scenes helpers, and the others use the
 * Game scene.
 */
using System.Linq;
using Game2D.Game;
using Game2D.Shop;
using Game2D.UI;
using UnityEngine;
using Xunit;

public class ShopTests : SceneTest
{
    static string[] Shown(ShowItemShopBase panel, System.Func<ShowItemElem, object> value) => panel.itemsShow.Select(t => value(t).ToString()).ToArray();

    [Fact]
    public void A_tab_builds_a_tile_per_sheet_item_from_its_template_child_with_costs_from_the_panel()
    {
        var root = Scenes.Root("Shop");
        var manager = Scenes.Add<BaseSceneManager>("Manager", root);
        // This is the sheet name the manager loads item rows from. Both tabs below are named
        // Items, so both read the same rows.
        manager.balanceSheetSerialized = "balance";
        var shop = manager.gameObject.AddComponent<ShopController>();
        var panel = Scenes.Add<ShowItemShopBase>("Items", manager.transform);
        var template = Scenes.Add<ShowItemElem>("Item", panel.transform);
        template.name = Scenes.Label("Name", template.transform, "");
        template.costText = Scenes.Label("Cost", template.transform, "");
        var listed = Scenes.Add<ShowItemShopBase>("Listed", manager.transform);
        // This panel already lists two tiles, so it shows only two items instead of four.
        listed.itemsShow = new[] { Scenes.Add<ShowItemElem>("A", listed.transform), Scenes.Add<ShowItemElem>("B", listed.transform) }.ToList();
        listed.itemsShow.ForEach(t => (t.name, t.costText) = (Scenes.Label("Name", t.transform, ""), Scenes.Label("Cost", t.transform, "")));
        shop.tabs = new[] { new ShopTab { name = "Items", itemShopPanel = panel }, new ShopTab { name = "Items", itemShopPanel = listed } };
        root.gameObject.SetActive(true);
        // One frame lets the tabs build their tiles.
        Host.Frame();
        // The template child is hidden, and the shown tiles are built from it, one for each sheet
        // row.
        Assert.False(template.gameObject.activeSelf);
        Assert.Equal(new[] { "Radio", "Body armor", "Patrol dog", "Helicopter" }, Shown(panel, t => t.name.text));
        // The panel sets no costs here, so each cost reads 0.
        Assert.Equal(new[] { "0", "0", "0", "0" }, Shown(panel, t => t.costText.text));
        Assert.Equal(new[] { "Radio", "Body armor" }, Shown(listed, t => t.name.text));
    }

    [Fact]
    public void A_tap_buys_a_locked_item_when_money_allows_and_selects_an_unlocked_one()
    {
        LoadGame();
        var game = Find<GameManager>();
        var panel = Find<ShopController>().tabs[0].itemShopPanel;
        Tap("Shop");
        Assert.Equal(new[] { "0", "100", "150", "300" }, Shown(panel, t => t.costText.text));
        Assert.Equal(new[] { "True", "False", "False", "False" }, Shown(panel, t => t.isOpen));
        // The second tile costs 100, and with no money the purchase is refused.
        Tap("Item(Clone)", 2);
        Assert.Equal((true, false), (game.popupNoMoney.activeSelf, panel.itemsShow[1].isOpen));
        Tap("CloseNoMoney");
        game.AddMoney(120);
        // With 120 the second item is bought for 100, which leaves 20. The item becomes selected,
        // with a count of 1.
        Tap("Item(Clone)", 2);
        Assert.Equal(20, game.Scores);
        Assert.Equal(new[] { "False", "True", "False", "False" }, Shown(panel, t => t.isSelect));
        Assert.Equal(new[] { "0", "1", "0", "0" }, Shown(panel, t => t.countText.text));
        // Tapping an item that is already open selects it at no cost.
        Tap("Item(Clone)", 1);
        Assert.Equal((20, true), (game.Scores, panel.itemsShow[0].isSelect));
        LoadGame();
        panel = Find<ShopController>().tabs[0].itemShopPanel;
        // After a reload the bought item stays open and the last selection is kept.
        Assert.Equal(new[] { "True", "True", "False", "False" }, Shown(panel, t => t.isOpen));
        Assert.Equal(new[] { "True", "False", "False", "False" }, Shown(panel, t => t.isSelect));
    }

    [Fact]
    public void A_tab_whose_sheet_is_missing_logs_its_error_and_the_game_still_loads()
    {
        Host.LoadScene("Game");
        // Renaming the tab before the first frame makes its sheet lookup fail.
        Find<ShopController>().tabs[0].name = "Missing";
        Host.Frame();
        // The error is logged, and the crew still loads all four people.
        Assert.Contains("Данные с облака не записались", log.ToString());
        Assert.Equal(4, PeopleManager.Instance.peoples.Count);
    }
}
