/*
 * Drives the game through Play by scene path: clicks, drags, hovers, frame steps and resizes. Each
 * test then checks what Play.Shown and Play.Screen print, the live objects behind the screens, and
 * the stored rows that Play.Sql reads back. Tests that need other data call Play.Start with game:
 * false, edit tables, then click Canvas/Lobby/StartGame and wait. Held and Money read the stored
 * rows for the login "player", so an assert on them checks what reached the database and not only
 * what the screen shows.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The HUD's screens, items, job screens, harvest, sale and removal, tabs, toggle, fills and the
/// camera's aspect ratio, played from the start; then the rules and refusals they rest on.
/// </summary>
public class ScreenTests
{
    private const string Inv = "Canvas/Inventory/Panel/";
    private const string Iron = "Canvas/Jobs/JobAction/Harvests/HarvestRow(Clone)";
    /// <summary>
    /// A "#2" suffix picks the second clone with the same path, so Copper is the second harvest row
    /// after Iron.
    /// </summary>
    private const string Copper = Iron + "#2";

    /// <summary>
    /// Button2 opens the job list, and its second row is Miner, as the job screen test shows. Every
    /// harvest and sale test opens this screen first so that the Iron and Copper rows exist.
    /// </summary>
    private static void OpenMiner()
    {
        Play.Run("click Canvas/HUD/Button2", "click Canvas/Jobs/JobList/Content/JobRow(Clone)#2");
    }

    /// <summary>
    /// Returns the stored quantity as a string, or null when the player has no row for that
    /// resource; the refused removal of 0R3 relies on that null.
    /// </summary>
    private static string Held(int resource)
    {
        return Play.Sql("SELECT quantity FROM RessourcePlayer WHERE idPlayer = @login AND idRessource = @id", ("@login", "player"), ("@id", resource));
    }

    private static string Money()
    {
        return Play.Sql("SELECT money FROM Player WHERE login = @login", ("@login", "player"));
    }

    [Fact]
    public void CharacterSheetShowsStatTotalsAndBarsWithModifiersAndSwapsTabsAndPages()
    {
        // The Strength, Intelligence and Agility totals checked here (12, 8, 10) are the starting
        // values that later tests compare against.
        Play.Start();
        Play.Run("click Canvas/HUD/Button3");
        string rows = "Canvas/Character/Sheet/Stats/Page1/StatRow(Clone)";
        Assert.Equal("text \"<color=#E8A33D>Strength</color> : 12\"", Play.Shown(rows));
        Assert.Equal("text \"<color=#3D7BE8>Intelligence</color> : 8\"", Play.Shown(rows + "#2"));
        Assert.Equal("text \"<color=#4CAF50>Agility</color> : 10\"", Play.Shown(rows + "#3"));

        Play.Run("click Canvas/Character/Sheet/Stats/Page2Tab");
        // Play.Shown gives an empty string for a path that is not on screen, so this shows that
        // the Page2 tab hides the Page1 rows.
        Assert.Equal("", Play.Shown(rows));
        Assert.Equal("text \"Level\"", Play.Shown("Canvas/Character/Sheet/Stats/Page2/Level"));

        Play.Run("click Canvas/Character/Sheet/BarsTab");
        // The bars tab hides every path under Stats, not just the current page.
        Assert.DoesNotContain("Canvas/Character/Sheet/Stats/", Play.Screen());
        Assert.Equal("text \"Life : 60 / 105\"", Play.Shown("Canvas/Character/Sheet/Bars/BarRow(Clone)"));
        Assert.Equal("text \"Mana : 20 / 50\"", Play.Shown("Canvas/Character/Sheet/Bars/BarRow(Clone)#2"));
    }

    [Fact]
    public void InventoryShowsEachHeldItemInItsCategoryAndSwapsTabsAndCloses()
    {
        // game: false leaves the test at the lobby, so the rows inserted below are present when
        // StartGame loads the inventory.
        Play.Start(game: false);
        for (int i = 0; i < 6; i++)
        {
            Play.Sql("INSERT INTO EquipmentPlayer (idPlayer, equipmentId, enchant) VALUES (@login, 1, '{}')", ("@login", "player"));
        }
        Play.Run("click Canvas/Lobby/StartGame", "wait");
        // Seven swords for six equipment slots: the seventh takes no other item's slot.
        Assert.Equal(Inventory.inventory.content.Count, Inventory.inventory.content.Select(held => held.slot).Distinct().Count());
        Assert.DoesNotContain(Inv, Play.Screen());
        Play.Run("click Canvas/HUD/Button1");
        Assert.Equal("image Item/Iron ore #8A8A8AFF", Play.Shown(Inv + "Ressources/Slot0/Item(Clone)"));
        Assert.Equal("text \"5\"", Play.Shown(Inv + "Ressources/Slot0/Item(Clone)/Quantity"));
        Assert.Equal("text \"3\"", Play.Shown(Inv + "Ressources/Slot1/Item(Clone)/Quantity"));
        Assert.Equal("text \"2\"", Play.Shown(Inv + "Ressources/Slot2/Item(Clone)/Quantity"));
        // Only three resources are held, so Slot3 has no item child.
        Assert.Equal("", Play.Shown(Inv + "Ressources/Slot3/Item(Clone)"));

        Play.Run("click " + Inv + "Tabs/EquipmentsTab");
        Assert.DoesNotContain(Inv + "Ressources", Play.Screen());
        Assert.Equal("image Item/Iron sword #C0C0C0FF", Play.Shown(Inv + "Equipments/Slot0/Item(Clone)"));
        // Equipment shows an empty quantity text rather than a count.
        Assert.Equal("text \"\"", Play.Shown(Inv + "Equipments/Slot0/Item(Clone)/Quantity"));

        Play.Run("click " + Inv + "Tabs/ConsumablesTab");
        Assert.Equal("image Item/Health potion #FF3B3BFF", Play.Shown(Inv + "Consumables/Slot0/Item(Clone)"));
        Assert.Equal("text \"2\"", Play.Shown(Inv + "Consumables/Slot0/Item(Clone)/Quantity"));

        Play.Run("click " + Inv + "Close");
        Assert.DoesNotContain(Inv, Play.Screen());
        // Closing both removes the panel and clears the inventory's open flag.
        Assert.False(Inventory.inventory.inInventory);
    }

    [Fact]
    public void DraggingMovesAnItemToAFreeSlotAndEquippingRaisesTheBonusStatOnly()
    {
        Play.Start(game: false);
        // The bonus has a 10 on 0B7 and a 3 on 0S1. The final asserts show that only the 3 reaches
        // a stat: Strength goes from 12 to 15, while the 0B7 bar keeps 60 / 105.
        Play.Sql("UPDATE Equipment SET otherInfo = @bonus WHERE id = 1", ("@bonus", "{\"ItemBonus\":{\"0B7\":10,\"0S1\":3}}"));
        Play.Run("click Canvas/Lobby/StartGame", "wait");
        // Slot4 starts empty, so the stack of 5 moves there and Slot0 is left with no item child.
        Play.Run("click Canvas/HUD/Button1", "drag " + Inv + "Ressources/Slot0/Item(Clone) " + Inv + "Ressources/Slot4");
        Assert.Equal("", Play.Shown(Inv + "Ressources/Slot0/Item(Clone)"));
        Assert.Equal("text \"5\"", Play.Shown(Inv + "Ressources/Slot4/Item(Clone)/Quantity"));

        // Slot4 is now taken, so this drop is refused and both stacks stay where they were.
        Play.Run("drag " + Inv + "Ressources/Slot1/Item(Clone) " + Inv + "Ressources/Slot4");
        Assert.Equal("text \"3\"", Play.Shown(Inv + "Ressources/Slot1/Item(Clone)/Quantity"));
        Assert.Equal("text \"5\"", Play.Shown(Inv + "Ressources/Slot4/Item(Clone)/Quantity"));

        string strength = "Canvas/Character/Sheet/Stats/Page1/StatRow(Clone)";
        // Moving the sword to another bag slot is not equipping it, so Strength still reads 12
        // until the sword is dropped on the Weapon slot.
        Play.Run("click " + Inv + "Tabs/EquipmentsTab", "drag " + Inv + "Equipments/Slot0/Item(Clone) " + Inv + "Equipments/Slot3", "click Canvas/HUD/Button3");
        Assert.Equal("image Item/Iron sword #C0C0C0FF", Play.Shown(Inv + "Equipments/Slot3/Item(Clone)"));
        Assert.Equal("text \"<color=#E8A33D>Strength</color> : 12\"", Play.Shown(strength));
        Play.Run("drag " + Inv + "Equipments/Slot3/Item(Clone) " + Inv + "EquipmentSlots/Weapon");
        Assert.Equal("image Item/Iron sword #C0C0C0FF", Play.Shown(Inv + "EquipmentSlots/Weapon/Item(Clone)"));
        Assert.Equal("text \"<color=#E8A33D>Strength</color> : 15\"", Play.Shown(strength));
        // The bar is read straight from the player data, so this checks the data and not only the
        // sheet's text.
        Assert.Equal((60, 105), (PlayerController.me.playerData.barDictionnary["0B7"].CurrentValue, PlayerController.me.playerData.barDictionnary["0B7"].MaxTotal));
    }

    [Fact]
    public void HoveringAnItemShowsItsNameAndDescriptionAndLeavingHidesIt()
    {
        Play.Start();
        Assert.DoesNotContain("Canvas/Tooltip", Play.Screen());
        Play.Run("click Canvas/HUD/Button1", "enter " + Inv + "Ressources/Slot0/Item(Clone)");
        Assert.Equal("text \"Iron ore\"", Play.Shown("Canvas/Tooltip/Text"));
        Play.Run("exit " + Inv + "Ressources/Slot0/Item(Clone)");
        // Leaving the item removes the tooltip's path from the screen, not just its text.
        Assert.DoesNotContain("Canvas/Tooltip", Play.Screen());

        Play.Run("click " + Inv + "Tabs/ConsumablesTab", "enter " + Inv + "Consumables/Slot0/Item(Clone)");
        // A consumable's tooltip adds its description on a second line after the name.
        Assert.Equal("text \"Health potion\\nRestores 25 life.\"", Play.Shown("Canvas/Tooltip/Text"));
    }

    [Fact]
    public void APotionRaisesLifeAndItsFills()
    {
        Play.Start(game: false);
        // Changing the stat's order before the game starts moves this bar into the Bar3 slot of
        // the HUD checked below.
        Play.Sql("UPDATE Stats SET `order` = 3 WHERE id = 7");
        Play.Run("click Canvas/Lobby/StartGame", "wait");
        string potion = Inv + "Consumables/Slot0/Item(Clone)";
        Play.Run("click Canvas/HUD/Button1", "click " + Inv + "Tabs/ConsumablesTab", "click " + potion);
        // Life starts at 60, and the potion restores 25, as its tooltip says, giving 85. 85 / 105
        // = 0.8095, which prints as the 0.81 fill on the HUD bar, the Health slider and its fill.
        Assert.Equal(85, PlayerController.me.playerData.barDictionnary["0B7"].CurrentValue);
        Assert.Equal("image none #FFFFFFFF fill 0.81", Play.Shown("Canvas/HUD/Bars/Bar3/BarUI(Clone)/Fill"));
        Assert.Equal("slider 0.81", Play.Shown("Canvas/HUD/Health"));
        Assert.Equal("image none #FFFFFFFF fill 0.81", Play.Shown("Canvas/HUD/Health/Fill"));
    }

    [Fact]
    public void JobScreensListTheJobsThenHarvestsAndCraftsAndLeavingRemovesEveryRow()
    {
        Play.Start();
        Play.Run("click Canvas/HUD/Button2");
        // Opening the job screens hides the HUD entirely.
        Assert.DoesNotContain("Canvas/HUD", Play.Screen());
        string row = "Canvas/Jobs/JobList/Content/JobRow(Clone)";
        Assert.Equal("text \"Alchemist\"", Play.Shown(row + "/Name"));
        Assert.Equal("text \"1\"", Play.Shown(row + "/Level"));
        Assert.Equal("image none #9C27B0FF", Play.Shown(row + "/Color"));
        Assert.Equal("image Job/alchemist #FFFFFFFF", Play.Shown(row + "/Icon"));
        Assert.Equal("text \"Miner\"", Play.Shown(row + "#2/Name"));
        Assert.Equal("text \"3\"", Play.Shown(row + "#2/Level"));
        Assert.Equal("image Spell/Mine #FFFFFFFF", Play.Shown(row + "#2/Icon"));

        Play.Run("click " + row + "#2");
        Assert.Equal("text \"Miner\"", Play.Shown("Canvas/Jobs/JobAction/Title"));
        Assert.Equal(("text \"Iron ore\"", "text \"5\""), (Play.Shown(Iron + "/Name"), Play.Shown(Iron + "/Count")));
        Assert.Equal(("text \"Copper ore\"", "text \"3\""), (Play.Shown(Copper + "/Name"), Play.Shown(Copper + "/Count")));
        string craft = "Canvas/Jobs/JobAction/Crafts/CraftRow(Clone)";
        Assert.Equal("text \"Iron sword\"", Play.Shown(craft + "/Name"));
        Assert.Equal("text \"Iron ore : 2\"", Play.Shown(craft + "/Needs/Need(Clone)"));
        Assert.Equal("text \"Copper ore : 1\"", Play.Shown(craft + "/Needs/Need(Clone)#2"));

        Play.Run("click Canvas/Jobs/JobAction/Leave");
        Assert.DoesNotContain("Canvas/Jobs", Play.Screen());
        Assert.Contains("Canvas/HUD", Play.Screen());
        string[] lists = { "JobList/Content", "JobAction/Harvests", "JobAction/Crafts" };
        // After Leave the job list, harvest list and craft list have no child rows.
        Assert.Equal(new[] { 0, 0, 0 }, lists.Select(list => ScreenPrinter.Find("Canvas/Jobs/" + list).transform.childCount));
        OpenMiner();
        // Reopening builds two job rows, two harvest rows and one craft row again, so rows from
        // the earlier visit are not kept alongside the new ones.
        Assert.Equal(new[] { 2, 2, 1 }, lists.Select(list => ScreenPrinter.Find("Canvas/Jobs/" + list).transform.childCount));
    }

    [Fact]
    public void AHarvestAddsWhatTheDrawGivesAndTheRowInventoryAndDatabaseAgree()
    {
        Play.Start();
        OpenMiner();
        // Seed 1 draws 25 of 1..99, under the bonus of 50: 1 + (50 - 25) / 10 = 3 ore more than the 5 held.
        UnityEngine.Random.InitState(1);
        Play.Run("click " + Iron + "/Mine");
        Assert.Equal(8, PlayerController.me.playerData.ressourceDictionnary["0R1"]);
        // The row that made the request is released once the result arrives, so later Mine and
        // Sell clicks are accepted again.
        Assert.Null(JobManager.jobManager.actualRessourceModified);
        Assert.Equal("text \"8\"", Play.Shown(Iron + "/Count"));
        Assert.Equal("8", Held(1));
        // The inventory reads the same new count as the player data, the harvest row and the
        // database.
        Play.Run("click Canvas/Jobs/JobAction/Leave", "click Canvas/HUD/Button1");
        Assert.Equal("text \"8\"", Play.Shown(Inv + "Ressources/Slot0/Item(Clone)/Quantity"));
    }

    [Fact]
    public void MineAndSellAreIgnoredWhileARequestIsPending()
    {
        Play.Start();
        OpenMiner();
        JobActionRessourceScrollItem pending = ScreenPrinter.Find(Copper).GetComponent<JobActionRessourceScrollItem>();
        // Marking another row as the one being modified stands for a request still waiting for its
        // answer.
        JobManager.jobManager.actualRessourceModified = pending;
        Play.Run("click " + Iron + "/Mine", "click " + Iron + "/Sell");
        Assert.Same(pending, JobManager.jobManager.actualRessourceModified);
        Assert.Equal(5, PlayerController.me.playerData.ressourceDictionnary["0R1"]);
        Assert.Equal("text \"5\"", Play.Shown(Iron + "/Count"));
        // Neither the ore count nor the money of 100 has changed in the database either.
        Assert.Equal(("5", "100"), (Held(1), Money()));
    }

    [Fact]
    public void SellingTakesOneAndPaysItsPriceStoringBoth()
    {
        Play.Start();
        OpenMiner();
        Play.Run("click " + Copper + "/Sell", "click Canvas/Jobs/JobAction/Leave");
        Assert.Equal("text \"108\"", Play.Shown("Canvas/HUD/Money"));
        // Copper goes from 3 to 2 and money from 100 to 108, so one copper ore sells for 8.
        Assert.Equal(("2", "108"), (Held(2), Money()));
        Play.Run("click Canvas/HUD/Button1");
        Assert.Equal("text \"2\"", Play.Shown(Inv + "Ressources/Slot1/Item(Clone)/Quantity"));

        // The server pays the catalogue's price, and a command sent from another client's connection changes nothing.
        JobManager.jobManager.CmdSellRessource("0R2", PlayerController.me, new Mirror.NetworkConnectionToClient());
        // With no connection passed, the command counts as the player's own, so one more sale
        // takes copper to 1 and money to 116. The call before it, from a new connection, changed
        // neither.
        JobManager.jobManager.CmdSellRessource("0R2", PlayerController.me);
        Assert.Equal(("1", "116"), (Held(2), Money()));
    }

    [Fact]
    public void SellingTheLastOneTakesItOutOfTheInventoryAndASaleWithNoneHeldIsRefused()
    {
        Play.Start();
        OpenMiner();
        Play.Run("click " + Copper + "/Sell", "click " + Copper + "/Sell", "click " + Copper + "/Sell");
        // Three sales of 8 take copper from 3 to 0 and money from 100 to 124.
        Assert.Equal(("0", "124"), (Held(2), Money()));
        // A fourth sale with none held is refused: the pending row is released, and the money
        // stays 124 in the database and in the player data.
        Play.Run("click " + Copper + "/Sell");
        Assert.Null(JobManager.jobManager.actualRessourceModified);
        Assert.Equal("text \"0\"", Play.Shown(Copper + "/Count"));
        Assert.Equal(("0", "124", 124), (Held(2), Money(), PlayerController.me.playerData.money));

        Play.Run("click Canvas/Jobs/JobAction/Leave", "click Canvas/HUD/Button1");
        // The slot keeps its empty image but has no item child once the last copper ore is sold.
        Assert.Equal(("image none #FFFFFFFF", ""), (Play.Shown(Inv + "Ressources/Slot1"), Play.Shown(Inv + "Ressources/Slot1/Item(Clone)")));
        Assert.DoesNotContain(Inventory.inventory.content, held => held.item.Id == "0R2");
    }

    [Fact]
    public void RemovingResourcesTakesThemAwayAndStoresTheRest()
    {
        Play.Start();
        // Called directly on the server side with no screen open: 5 iron ore less 2 leaves 3,
        // shown in the inventory and stored.
        JobManager.jobManager.CmdRemoveRessource("0R1", 2, PlayerController.me);
        Play.Run("click Canvas/HUD/Button1");
        Assert.Equal("text \"3\"", Play.Shown(Inv + "Ressources/Slot0/Item(Clone)/Quantity"));
        Assert.Equal("3", Held(1));
    }

    [Fact]
    public void RemovingBelowZeroIsRefusedAndReleasesThePendingRow()
    {
        Play.Start();
        OpenMiner();
        JobActionRessourceScrollItem row = ScreenPrinter.Find(Iron).GetComponent<JobActionRessourceScrollItem>();
        JobManager.jobManager.actualRessourceModified = row;
        // Removing 6 of the 5 held would go below zero, and removing -2 would add ore, so both
        // calls are refused.
        JobManager.jobManager.CmdRemoveRessource("0R1", 6, PlayerController.me);
        JobManager.jobManager.CmdRemoveRessource("0R1", -2, PlayerController.me);
        // A refusal still releases the pending row; without that, the row's Mine and Sell clicks
        // would stay ignored.
        Assert.Null(JobManager.jobManager.actualRessourceModified);
        Assert.Equal(5, PlayerController.me.playerData.ressourceDictionnary["0R1"]);
        Assert.Equal(("5", "text \"5\""), (Held(1), Play.Shown(Iron + "/Count")));

        JobManager.jobManager.actualRessourceModified = row;
        // A resource the player never held is also refused: it is not added to the player data and
        // no stored row is created, so Held returns null.
        JobManager.jobManager.CmdRemoveRessource("0R3", 1, PlayerController.me);
        Assert.Null(JobManager.jobManager.actualRessourceModified);
        Assert.False(PlayerController.me.playerData.ressourceDictionnary.ContainsKey("0R3"));
        Assert.Null(Held(3));
    }

    [Fact]
    public void TabsShowIdleHoverAndActiveSpritesTheToggleHidesHealthAndTheFillFollowsItsSlider()
    {
        Play.Start();
        string tabs = Inv + "Tabs/";
        Play.Run("click Canvas/HUD/Button1", "enter " + tabs + "EquipmentsTab");
        // Hovering a tab shows the hover sprite only on that tab; the others keep the idle sprite.
        Assert.Equal("image UI/TabHover #FFFFFFFF, button", Play.Shown(tabs + "EquipmentsTab"));
        Assert.Equal("image UI/TabIdle #FFFFFFFF, button", Play.Shown(tabs + "RessourcesTab"));
        Play.Run("click " + tabs + "EquipmentsTab", "exit " + tabs + "EquipmentsTab", "enter " + tabs + "ConsumablesTab");
        // Leaving the clicked tab keeps the active sprite, and the equipment slots stay on screen.
        Assert.Equal("image UI/TabActive #FFFFFFFF, button", Play.Shown(tabs + "EquipmentsTab"));
        Assert.Equal("image UI/TabHover #FFFFFFFF, button", Play.Shown(tabs + "ConsumablesTab"));
        Assert.Contains(Inv + "Equipments/Slot0", Play.Screen());
        Play.Run("exit " + tabs + "ConsumablesTab");
        Assert.Equal("image UI/TabIdle #FFFFFFFF, button", Play.Shown(tabs + "ConsumablesTab"));

        Play.Run("click Canvas/HUD/HideHealth");
        Assert.Equal("toggle on", Play.Shown("Canvas/HUD/HideHealth"));
        // With the toggle on, the Health slider is removed from the screen.
        Assert.Equal("", Play.Shown("Canvas/HUD/Health"));
        Play.Run("click Canvas/HUD/HideHealth");
        // Turning the toggle off shows the slider again at 60 / 105, which rounds to 0.57.
        Assert.Equal("slider 0.57", Play.Shown("Canvas/HUD/Health"));

        PlayerController.me.playerData.healthBar.value = 0.25f;
        Play.Run("frames 1");
        // Setting the slider value from code and stepping one frame is enough for the fill image
        // to follow it.
        Assert.Equal("image none #FFFFFFFF fill 0.25", Play.Shown("Canvas/HUD/Health/Fill"));
    }

    [Fact]
    public void AfterAResizeTheCameraKeepsSixteenByNine()
    {
        Play.Start();
        Play.Run("resize 1024 768");
        // A 1024 x 768 window is wider than needed in height: a 16:9 view uses 1024 * 9 / 16 = 576
        // rows, and 576 / 768 = 0.75 of the height. That leaves a bar of 0.125 at the top and
        // bottom, printed as y 0.13.
        Assert.EndsWith("view 0 0.13 1 0.75", Play.Screen().Split('\n').First(line => line.StartsWith("camera")));
        Play.Run("resize 2560 1080");
        // At 2560 x 1080 the window is too wide instead: 1080 * 16 / 9 = 1920 columns, and 1920 /
        // 2560 = 0.75 of the width. The view is centred at x 0.125, printed as 0.13.
        Assert.EndsWith("view 0.13 0 0.75 1", Play.Screen().Split('\n').First(line => line.StartsWith("camera")));
    }
}
