/*
 * Builds the two scenes' object trees in code. BuildMenu and BuildGame are the builders Host
 * registers, and BuildGame also calls BuildWorld and the builders for the inventory, character
 * sheet and job screens. Each builder makes objects through Go, adds scripts, and then fills their
 * fields: public ones directly, private serialized ones by name through Set. Buttons are wired to
 * script methods with onClick listeners. Objects meant to start hidden are created inactive;
 * prefabs come from Engine.Prefab and are filled the same way. The object names become the paths
 * ScreenPrinter prints and Host commands take.
 */
using System.Collections.Generic;
using System.Reflection;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes as the editor's files would hold them: the objects the scripts look for, their
/// serialized fields, the buttons wired to the scripts' public methods, the prefabs they instantiate and
/// blank placeholders for the missing art.
/// </summary>
public static partial class Scenes
{
    public static void BuildMenu()
    {
        // The Player prefab becomes the network manager's playerPrefab. Its selection mask takes
        // the Hex and Unit layers that BuildWorld gives to hexes and pieces.
        GameObject player = Engine.Prefab("Player");
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.playerData = player.AddComponent<PlayerData>();
        controller.selectionMask = LayerMask.GetMask("Hex", "Unit");

        MyNetworkManager manager = Go("NetworkManager").AddComponent<MyNetworkManager>();
        manager.playerPrefab = player;
        // offlineScene names the menu by the same name Host registers it under.
        manager.offlineScene = "MainMenu";
        Connector();
        Go("EventSystem").AddComponent<EventSystem>();

        GameObject canvas = Go("Canvas");
        MainMenu mainMenu = canvas.AddComponent<MainMenu>();
        mainMenu.myNetworkManager = manager;
        GameObject login = Go("Login", canvas);
        // Canvas/Login/Name is the field the 'type' command fills, and Canvas/Login/Host calls
        // HostLobby.
        mainMenu.loginInput = Go("Name", login).AddComponent<TMP_InputField>();
        Btn("Host", login).onClick.AddListener(mainMenu.HostLobby);

        LobbyMenu lobbyMenu = canvas.AddComponent<LobbyMenu>();
        // The lobby starts inactive and its StartGame button is hidden inside it, so neither can
        // be clicked until something activates them.
        GameObject lobby = Go("Lobby", canvas, false);
        TMP_Text[] names = new TMP_Text[4];
        // Four text slots, Player1 to Player4, in the order they enter playerNameTexts.
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = Text("Player" + (i + 1), lobby);
        }
        Button start = Btn("StartGame", lobby);
        start.onClick.AddListener(lobbyMenu.StartGame);
        start.gameObject.SetActive(false);
        Btn("Leave", lobby).onClick.AddListener(lobbyMenu.LeaveLobby);
        // These fields are filled by name through reflection, so each name must match a field on
        // LobbyMenu exactly or Set throws while the scene is built.
        Set(lobbyMenu, "lobbyUI", lobby);
        Set(lobbyMenu, "startGameButton", start);
        Set(lobbyMenu, "loginNamePanel", login);
        Set(lobbyMenu, "MainMenu", mainMenu);
        Set(lobbyMenu, "playerNameTexts", names);
    }

    public static void BuildGame()
    {
        Go("EventSystem").AddComponent<EventSystem>();
        Connector();
        GameObject cameraObject = Go("Main Camera");
        // The tag is what Camera.main looks for; Host's hex command and World.Print both go
        // through Camera.main.
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraAspectRatio>();
        // Placed at x 5, 12 up and 5 back, pitched 60 degrees down.
        cameraObject.transform.position = new Vector3(5f, 12f, -5f);
        cameraObject.transform.rotation = Quaternion.Euler(60f, 0f, 0f);

        GameObject managers = Go("Managers");
        managers.AddComponent<LoadingGame>();
        managers.AddComponent<RolePlayManager>();
        managers.AddComponent<StatManager>();
        managers.AddComponent<ItemManager>();
        managers.AddComponent<JobManager>();
        PlayerManager playerManager = managers.AddComponent<PlayerManager>();
        SimpleDB simpleDB = managers.AddComponent<SimpleDB>();
        // BuildWorld, in the other part of this partial class, adds the map, the hex prefab and
        // the prefabs for the pieces.
        BuildWorld();

        GameObject canvas = Go("Canvas");
        CanvasSpell spell = canvas.AddComponent<CanvasSpell>();
        GameObject hud = Go("HUD", canvas);
        spell.InGameHud = hud;
        spell.money = Text("Money", hud);
        spell.timeUnit = Text("TimeUnit", hud);
        spell.button1 = Btn("Button1", hud);
        spell.button2 = Btn("Button2", hud);
        spell.button3 = Btn("Button3", hud);
        spell.button9 = Btn("Button9", hud);
        spell.button10 = Btn("Button10", hud);
        simpleDB.displayText = Text("Ids", hud);

        GameObject bars = Go("Bars", hud);
        // Five fixed bar holders plus the BarUI prefab used to fill them; PlayerManager reaches
        // all of it through barUIList.
        BarUIList barUIList = bars.AddComponent<BarUIList>();
        barUIList.bar1 = Go("Bar1", bars).transform;
        barUIList.bar2 = Go("Bar2", bars).transform;
        barUIList.bar3 = Go("Bar3", bars).transform;
        barUIList.bar4 = Go("Bar4", bars).transform;
        barUIList.bar5 = Go("Bar5", bars).transform;
        barUIList.BarUI = BarPrefab();
        playerManager.barUIList = barUIList;

        GameObject health = Go("Health", hud);
        playerManager.healthBar = health.AddComponent<Slider>();
        // The Fill image gets a Slide pointing at the health slider. The HideHealth toggle's
        // Togglescript gets the whole Health object rather than the slider.
        Img("Fill", health).gameObject.AddComponent<Slide>().slider = playerManager.healthBar;
        GameObject hideHealth = Go("HideHealth", hud);
        hideHealth.AddComponent<Toggle>();
        hideHealth.AddComponent<Togglescript>().Slider = health;

        // The inventory panel is returned because the job screens keep it as InventoryPanel.
        GameObject inventoryPanel = BuildInventory(canvas);
        BuildCharacterSheet(canvas);
        BuildJobScreens(canvas, hud, spell, inventoryPanel);

        GameObject tooltip = Go("Tooltip", canvas);
        TooltipManager tooltipManager = tooltip.AddComponent<TooltipManager>();
        tooltipManager.textComponent = Text("Text", tooltip);
        tooltipManager.mainCamera = camera;
    }

    private static GameObject BuildInventory(GameObject canvas)
    {
        GameObject inventoryObject = Go("Inventory", canvas);
        Inventory inventory = inventoryObject.AddComponent<Inventory>();
        // The panel starts inactive; of the three category contents inside it, only Ressources
        // starts active.
        GameObject panel = Go("Panel", inventoryObject, false);
        GameObject tabs = Go("Tabs", panel);
        TabGroup tabGroup = tabs.AddComponent<TabGroup>();
        tabGroup.tabIdle = Resources.Load<Sprite>("UI/TabIdle");
        tabGroup.tabHover = Resources.Load<Sprite>("UI/TabHover");
        tabGroup.tabActive = Resources.Load<Sprite>("UI/TabActive");
        tabGroup.objectToSwap = new List<GameObject>();
        string[] categories = { "Ressources", "Equipments", "Consumables" };
        // Each category gets a content object with six slots, a tab button and an entry in both
        // tab lists. The order Ressources, Equipments, Consumables makes inventoryType indices 0,
        // 1 and 2, which the parent fields set below rely on.
        foreach (string category in categories)
        {
            GameObject content = Go(category, panel, category == "Ressources");
            for (int i = 0; i < 6; i++)
            {
                Slot(content, "Slot" + i);
            }
            tabGroup.objectToSwap.Add(content);
            inventory.inventoryType.Add(content);
            Button tab = Btn(category + "Tab", tabs);
            // content is the foreach variable, which is fresh on each pass in C#. So each tab
            // swaps to its own category: the Equipments tab passes the Equipments content, not the
            // last one built.
            tab.onClick.AddListener(() => inventory.SwapTab(content));
            tab.image.sprite = tabGroup.tabIdle;
            tab.gameObject.AddComponent<TabGroupButton>().tabGroup = tabGroup;
        }
        GameObject equipmentSlots = Go("EquipmentSlots", panel);
        // One equipment slot per EquipmentType value, named after the value and flagged as an
        // equipment slot of that type.
        foreach (EquipmentType type in System.Enum.GetValues(typeof(EquipmentType)))
        {
            Slot slot = Slot(equipmentSlots, type.ToString());
            slot.equipmentSlot = true;
            slot.equipmentType = type;
        }
        Btn("Close", panel).onClick.AddListener(inventory.CloseInventory);

        // The Item prefab handed to Inventory as itemUI: an Image on the root and a Quantity text
        // child.
        GameObject item = Engine.Prefab("Item");
        ItemUI itemUI = item.AddComponent<ItemUI>();
        itemUI.image = item.AddComponent<Image>();
        itemUI.quantity = Text("Quantity", item);
        Set(inventory, "inventoryUI", panel);
        Set(inventory, "itemUI", item);
        Set(inventory, "inventoryRessourceParent", inventory.inventoryType[0].transform);
        Set(inventory, "inventoryEquipmentParent", inventory.inventoryType[1].transform);
        Set(inventory, "inventoryConsumableParent", inventory.inventoryType[2].transform);
        return panel;
    }

    private static Slot Slot(GameObject parent, string name)
    {
        // A slot is an object carrying an Image and a Slot whose itemSlot is its own transform.
        GameObject slotObject = Go(name, parent);
        slotObject.AddComponent<Image>();
        Slot slot = slotObject.AddComponent<Slot>();
        slot.itemSlot = slotObject.transform;
        return slot;
    }

    private static void BuildCharacterSheet(GameObject canvas)
    {
        GameObject characterObject = Go("Character", canvas);
        CharacterGlobal character = characterObject.AddComponent<CharacterGlobal>();
        // The sheet starts hidden. Inside it, Stats is the open tab and Page1 the open page, while
        // Bars and Page2 start inactive; each list holds the open entry first.
        GameObject sheet = Go("Sheet", characterObject, false);
        character.characterGlobalUI = sheet;
        GameObject stats = Go("Stats", sheet);
        GameObject barsTab = Go("Bars", sheet, false);
        character.charachterInfoType.Add(stats);
        character.charachterInfoType.Add(barsTab);
        Btn("StatsTab", sheet).onClick.AddListener(() => character.SwapTab(stats));
        Btn("BarsTab", sheet).onClick.AddListener(() => character.SwapTab(barsTab));
        // Close hides the sheet directly rather than going through CharacterGlobal.
        Btn("Close", sheet).onClick.AddListener(() => sheet.SetActive(false));

        GameObject page1 = Go("Page1", stats);
        GameObject page2 = Go("Page2", stats, false);
        // Page2's only content is a fixed "Level" text.
        Text("Level", page2).text = "Level";
        character.pageCharacterStat.Add(page1);
        character.pageCharacterStat.Add(page2);
        Btn("Page1Tab", stats).onClick.AddListener(() => character.SwapPage(page1));
        Btn("Page2Tab", stats).onClick.AddListener(() => character.SwapPage(page2));

        CharacterGlobalScrollView statList = page1.AddComponent<CharacterGlobalScrollView>();
        // Page1 itself is the transform the stat rows go under, just as the Bars tab is for bar
        // rows.
        Set(statList, "scrollViewContentStat", page1.transform);
        GameObject statRow = Engine.Prefab("StatRow");
        // Both row prefabs carry their text component on the root, set into the private statText
        // field by name.
        Set(statRow.AddComponent<CharacterGlobalViewItem>(), "statText", statRow.AddComponent<TextMeshProUGUI>());
        statList.prefabCharactherStat = statRow;
        character.characterGlobalScrollView = statList;

        BarScrollView barList = barsTab.AddComponent<BarScrollView>();
        Set(barList, "scrollViewContentbar", barsTab.transform);
        GameObject barRow = Engine.Prefab("BarRow");
        Set(barRow.AddComponent<BarScrollItem>(), "statText", barRow.AddComponent<TextMeshProUGUI>());
        barList.prefabCharactherBar = barRow;
        character.characterBarScrollView = barList;
    }

    private static void BuildJobScreens(GameObject canvas, GameObject hud, CanvasSpell spell, GameObject inventoryPanel)
    {
        GameObject jobs = Go("Jobs", canvas);
        JobUI jobUI = jobs.AddComponent<JobUI>();
        // Both screens start inactive. The job rows go under JobList's Content child, while
        // Harvests and Crafts use their own transforms as content.
        GameObject jobList = Go("JobList", jobs, false);
        JobListScrollView listView = jobList.AddComponent<JobListScrollView>();
        Set(listView, "scrollViewContent2", Go("Content", jobList).transform);
        Set(listView, "prefabJobList", JobRowPrefab());
        GameObject jobAction = Go("JobAction", jobs, false);
        jobUI.title = Text("Title", jobAction);
        JobActionScrollView harvests = Go("Harvests", jobAction).AddComponent<JobActionScrollView>();
        Set(harvests, "scrollViewRessource", harvests.transform);
        Set(harvests, "prefabJobRecolt", HarvestRowPrefab());
        JobActionScrollView crafts = Go("Crafts", jobAction).AddComponent<JobActionScrollView>();
        Set(crafts, "scrollViewEquipment", crafts.transform);
        Set(crafts, "prefabJobEquipment", CraftRowPrefab());
        // Each screen gets its own Leave button, giving the paths Canvas/Jobs/JobList/Leave and
        // Canvas/Jobs/JobAction/Leave. A click runs LeaveJobUI, added first, and then makes the
        // HUD active again.
        foreach (GameObject screen in new[] { jobList, jobAction })
        {
            Button leave = Btn("Leave", screen);
            leave.onClick.AddListener(jobUI.LeaveJobUI);
            leave.onClick.AddListener(() => hud.SetActive(true));
        }
        jobUI.jobListScrollView = listView;
        jobUI.jobRecoltScrollView = harvests;
        jobUI.jobEquipmentScrollView = crafts;
        jobUI.JobList = jobList;
        jobUI.JobAction = jobAction;
        jobUI.InventoryPanel = inventoryPanel;
        // The HUD's CanvasSpell reaches the same two screens, with JobAction as mineUI.
        spell.JobList = jobList;
        spell.mineUI = jobAction;
    }

    private static BarUI BarPrefab()
    {
        // Returns the BarUI component rather than the object, because BarUIList.BarUI holds that
        // type; its five images are children named for their roles.
        GameObject bar = Engine.Prefab("BarUI");
        BarUI barUI = bar.AddComponent<BarUI>();
        barUI.barBackground = Img("Background", bar);
        barUI.barConteneur = Img("Container", bar);
        barUI.barSlider = Img("Slider", bar);
        barUI.Filler = Img("Fill", bar);
        barUI.icone = Img("Icon", bar);
        return barUI;
    }

    private static GameObject JobRowPrefab()
    {
        // The row's Button sits on the row itself next to its Image; jobName is private and is set
        // by name.
        GameObject row = Engine.Prefab("JobRow");
        row.AddComponent<Image>();
        JobListScrollItem item = row.AddComponent<JobListScrollItem>();
        item.JobAction = row.AddComponent<Button>();
        Set(item, "jobName", Text("Name", row));
        item.jobLVL = Text("Level", row);
        item.colorImage = Img("Color", row);
        item.ressourceImage = Img("Icon", row);
        return row;
    }

    private static GameObject HarvestRowPrefab()
    {
        GameObject row = Engine.Prefab("HarvestRow");
        JobActionRessourceScrollItem item = row.AddComponent<JobActionRessourceScrollItem>();
        item.ressourceImage = Img("Color", row);
        Set(item, "ressourceName", Text("Name", row));
        item.ressourceNb = Text("Count", row);
        // ressourceUI is the object holding an ItemUI, not the ItemUI itself. The Mine and Sell
        // buttons call the row's own methods.
        item.ressourceUI = ItemIcon(row).gameObject;
        Btn("Mine", row).onClick.AddListener(item.Mine);
        Btn("Sell", row).onClick.AddListener(item.Sell);
        return row;
    }

    private static GameObject CraftRowPrefab()
    {
        GameObject row = Engine.Prefab("CraftRow");
        JobActionEquipmentScrollItem item = row.AddComponent<JobActionEquipmentScrollItem>();
        item.ressourceImage = ItemIcon(row);
        Set(item, "ressourceName", Text("Name", row));
        Set(item, "craftRessourceContent", Go("Needs", row).transform);
        // Need is a second, bare text prefab, kept alongside the Needs transform as the craft
        // content.
        GameObject need = Engine.Prefab("Need");
        need.AddComponent<TextMeshProUGUI>();
        Set(item, "prefabCraftRessource", need);
        return row;
    }

    private static ItemUI ItemIcon(GameObject parent)
    {
        // Same layout as the inventory's Item prefab: an ItemUI and an Image on the object, plus a
        // Quantity text child.
        GameObject icon = Go("Item", parent);
        ItemUI itemUI = icon.AddComponent<ItemUI>();
        itemUI.image = icon.AddComponent<Image>();
        itemUI.quantity = Text("Quantity", icon);
        return itemUI;
    }

    private static void Connector()
    {
        // Each scene makes its own DataConnector. Its values come from Settings, which reads the
        // environment, with fallbacks, on every access.
        DataConnector connector = Go("DataConnector").AddComponent<DataConnector>();
        connector.http = Settings.Http;
        connector.api = Settings.Api;
        connector.mySQLserver = Settings.DbServer;
        connector.username = Settings.DbUser;
        connector.password = Settings.DbPassword;
        connector.dbname = Settings.DbName;
    }

    private static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the child's local position instead of its world position.
            go.transform.SetParent(parent.transform, false);
        }
        // A new GameObject starts active, so only active false changes anything. A child of an
        // inactive parent stays hidden whatever its own flag.
        go.SetActive(active);
        return go;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent)
    {
        return Go(name, parent).AddComponent<TextMeshProUGUI>();
    }

    private static Image Img(string name, GameObject parent)
    {
        return Go(name, parent).AddComponent<Image>();
    }

    private static Button Btn(string name, GameObject parent)
    {
        GameObject button = Go(name, parent);
        // Every button carries an Image, so the printout shows each one as an image followed by
        // button.
        button.AddComponent<Image>();
        return button.AddComponent<Button>();
    }

    /// <summary>
    /// Fills a serialized field as the editor does, private ones included.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        // The call returns null when the name matches no field or names a private field of a base
        // class; SetValue then throws while the scene is built.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
