/*
 * Builds every scene in code and registers the builders by name: BuildMenu for "Menu" and
 * BuildLevel for each level's scene name, so every level gets the same layout. Small helpers
 * create a named object under an optional parent, add one component and return it, which lets each
 * builder wire component fields straight to the objects it has just made. Both builders share the
 * camera, message viewer, runner, touch controls and network sync pieces. EngineHost.MakePrefab
 * turns finished objects into prefabs for effects, arrows, spawned objects and character models.
 * Object names matter, since presses find objects by name and the screen output labels each text
 * with its parent and object name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.CrossPlatformInput;

/// <summary>
/// The scenes as the editor would have wired them: "Menu" first, then one scene per level (all levels
/// share one layout). Art stays blank: sprites are named placeholders and the UI is text only.
/// </summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        // Registration only stores the builder; the builder runs when the scene is loaded by that
        // name.
        EngineHost.RegisterScene("Menu", BuildMenu);
        // Every level's scene name maps to the same BuildLevel, so levels differ only in what the
        // level data says, not in their objects.
        foreach (LevelInformation li in LevelManager.getInstance().getAllLevelInformations())
            EngineHost.RegisterScene(li.getSceneName(), BuildLevel);
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays is false and the local position is set afterwards, so x and y are
        // always relative to the parent (or to the world for root objects), and z is always 0.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Returns the same object so a deactivated object can be created and stored in one expression.
    /// </summary>
    static GameObject Off(GameObject go) { go.SetActive(false); return go; }

    /// <summary>
    /// Adds the Text to an existing object, whereas Txt first creates a new child object for it.
    /// </summary>
    static Text Label(GameObject go, string text) { Text t = go.AddComponent<Text>(); t.text = text; return t; }

    static Text Txt(string name, GameObject parent, string text = "") { return Label(Obj(name, parent), text); }

    /// <summary>A pressable object that shows its label.</summary>
    static GameObject Btn(string name, GameObject parent, string label) { GameObject go = Obj(name, parent); Label(go, label); return go; }

    static Image Img(string name, GameObject parent, Sprite sprite = null) { Image i = Obj(name, parent).AddComponent<Image>(); i.sprite = sprite; return i; }

    /// <summary>
    /// Sprites carry only a name; the screen output never shows images, so the name is all that
    /// tells them apart.
    /// </summary>
    static Sprite Spr(string name) { return new Sprite { name = name }; }

    static EffectManager Fx(string name, GameObject parent, string text) { EffectManager e = Obj(name, parent).AddComponent<EffectManager>(); e.Text = text; return e; }

    /// <summary>
    /// Builds the effect as a root object, then registers it as a prefab, returning the component
    /// so callers can assign it to prefab fields of type EffectManager.
    /// </summary>
    static EffectManager FxPrefab(string name, string text) { EffectManager e = Fx(name, null, text); EngineHost.MakePrefab(e.gameObject); return e; }

    /// <summary>
    /// Triggers are the default (checkpoints, death zone, goal, camera zone); the start cage passes
    /// false so its collider is solid.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = true)
    {
        BoxCollider2D b = go.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
        return b;
    }

    static SkinnedMeshRenderer Skin(GameObject go)
    {
        SkinnedMeshRenderer r = go.AddComponent<SkinnedMeshRenderer>();
        // Each renderer gets its own new material, and its mesh is named after the object that
        // carries it.
        r.material = new Material();
        r.sharedMesh = new Mesh { name = go.name };
        return r;
    }

    static void MainCamera(float x, float y, float size)
    {
        GameObject go = Obj("Main Camera", null, x, y);
        // Obj placed the camera at z 0; moving it to z -10 puts it in front of the z 0 plane where
        // every other object sits.
        go.transform.position = new Vector3(x, y, -10);
        // The "MainCamera" tag is what Unity's Camera.main looks up.
        go.tag = "MainCamera";
        go.AddComponent<Camera>().orthographicSize = size;
    }

    static MessageViewer Messages()
    {
        GameObject go = Obj("Messages");
        MessageViewer mv = go.AddComponent<MessageViewer>();
        // The viewer's text lives on a "MessageText" child, so screen output shows it as
        // "Messages/MessageText: ...".
        mv.text = Txt("MessageText", go);
        return mv;
    }

    /// <summary>The runner (menu preview and queue runner, or the racer), tagged "Player".</summary>
    static GameObject Runner(float x, float y)
    {
        GameObject p = Obj("Player", null, x, y);
        // Tagged "Player" in both the menu and the levels; the collider is a circle of radius 0.5
        // around the runner's position.
        p.tag = "Player";
        p.AddComponent<Rigidbody2D>();
        p.AddComponent<CircleCollider2D>().radius = 0.5f;
        p.AddComponent<BotControlScript>();
        StyleManager sm = p.AddComponent<StyleManager>();
        p.AddComponent<ToonAnimHandler>();
        p.AddComponent<Animator>();
        // The renderer the StyleManager restyles is the one on the "Model" child, not on the
        // runner itself.
        sm.characterRenderer = Skin(Obj("Model", p));
        foreach (string n in new[] { "ParticleStar", "ParticleRing", "ParticleCircle", "ParticleRich" })
            Obj(n, p).AddComponent<Renderer>().material = new Material();
        foreach (string n in new[] { "Trail1", "Trail2", "Trail3" })
            Obj(n, p, -0.5f).AddComponent<TrailRenderer>().material = new Material();
        Obj("NameLabel", p, 0, 1).AddComponent<TextMesh>();
        // Starts inactive, so it never shows until something turns it on.
        Off(Obj("LevelOverplayerParticel", p));
        // Each runner gets a fresh set of 19 model prefabs, built again whenever a scene is built.
        sm.characterModelPrefab = CharacterModels();
        return p;
    }

    /// <summary>The Left, Right and Jump touch buttons that move the runner.</summary>
    static void TouchControls()
    {
        GameObject touch = Obj("TouchControls");
        // Three children named Left, Right and Jump, each with its own ButtonHandler, under one
        // "TouchControls" root.
        foreach (string n in new[] { "Left", "Right", "Jump" }) Obj(n, touch).AddComponent<ButtonHandler>();
    }

    /// <summary>14 ordinary characters (one per achievement kind, the default runner first), then 5 specials.</summary>
    static GameObject[] CharacterModels()
    {
        List<GameObject> models = new List<GameObject>();
        // Local builder: a root "Model <name>" object with the model info (name and a sprite of
        // the same name), the achievement added by the callback, and a skinned "Mesh" child, all
        // then made into a prefab. The callback's return value is not used; it only has to add the
        // component and set its thresholds.
        GameObject model(string name, System.Func<GameObject, Achievement> achievement)
        {
            GameObject go = Obj("Model " + name);
            StyleMenuCharacterModelInfo info = go.AddComponent<StyleMenuCharacterModelInfo>();
            info.name = name;
            info.image = Spr(name);
            achievement(go);
            Skin(Obj("Mesh", go));
            return EngineHost.MakePrefab(go);
        }
        // Index 0 is the default runner. The 14 ordinary models plus the 5 champions make 19, the
        // same count as the Char0 to Char18 slots of the style menu.
        models.Add(model("Runner", g => g.AddComponent<IsAchieved>()));
        models.Add(model("Cop", g => g.AddComponent<CharacterPackCop>()));
        models.Add(model("Ninja", g => g.AddComponent<CharacterPackNinja>()));
        models.Add(model("Zombie", g => g.AddComponent<CharacterPackZombie>()));
        // Each achievement gets its threshold set right after AddComponent, before the object
        // becomes a prefab, e.g. 3 days here and 2 for "Daily Racer".
        models.Add(model("Regular", g => { DailyOnlineGameForXDays a = g.AddComponent<DailyOnlineGameForXDays>(); a.days = 3; return a; }));
        models.Add(model("Daily Racer", g => { DailyOnlineGameForXDaysTmp a = g.AddComponent<DailyOnlineGameForXDaysTmp>(); a.days = 2; return a; }));
        models.Add(model("Veteran", g => { PlayXOnlineGames a = g.AddComponent<PlayXOnlineGames>(); a.num = 10; return a; }));
        models.Add(model("Contender", g => { RankXOrBetter a = g.AddComponent<RankXOrBetter>(); a.rank = 10; return a; }));
        models.Add(model("Explorer", g => g.AddComponent<UnlockAllLevel>()));
        models.Add(model("Collector", g => g.AddComponent<UnlockAllPacks>()));
        models.Add(model("Wizard", g => g.AddComponent<WizardPledge>()));
        models.Add(model("Ticket Master", g => { XOnlineTickets a = g.AddComponent<XOnlineTickets>(); a.num = 100; return a; }));
        models.Add(model("Star Hunter", g => { XStars a = g.AddComponent<XStars>(); a.starNum = 15; return a; }));
        models.Add(model("Perfectionist", g => { XStarsOnXLevel a = g.AddComponent<XStarsOnXLevel>(); a.starNum = 3; a.levelNum = 3; return a; }));
        // Five champions, "Champion 1" to "Champion 5", each with IsAchieved like the default
        // runner.
        for (int i = 1; i <= 5; i++) models.Add(model("Champion " + i, g => g.AddComponent<IsAchieved>()));
        return models.ToArray();
    }

    /// <summary>A level slot: name, best time with its star image, the star times, queue size, required stars and lock layer.</summary>
    static LevelHandler LevelSlot(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        // Every text of the slot is its own child object, so screen output shows them as
        // "<slot>/Name: ...", "<slot>/BestTime: ..." and so on.
        LevelHandler h = go.AddComponent<LevelHandler>();
        h.name = Txt("Name", go);
        h.bestTime = Txt("BestTime", go);
        h.bestTimeImage = Img("BestTimeStars", go);
        h.timeFor2Star = Txt("Time2Stars", go);
        h.timeFor3Star = Txt("Time3Stars", go);
        h.queueSize = Txt("QueueSize", go);
        h.requiredStars = Txt("RequiredStars", go);
        // The required-stars object is the same object as its Text, so hiding one hides the other.
        h.requiredStarsGameObject = h.requiredStars.gameObject;
        // The lock layer is a child text that reads "locked" whenever it is active.
        h.lockedLayer = Txt("Locked", go, "locked").gameObject;
        return h;
    }

    /// <summary>"NetworkPlayerSync" with its score board, arrow canvas and arrow prefab, plus the "BotHandler".</summary>
    static NetworkPlayerSync NetSync(GameObject runner, MessageViewer mv)
    {
        GameObject go = Obj("NetworkPlayerSync");
        // The PhotonView sits on the same object as NetworkPlayerSync.
        go.AddComponent<PhotonView>();
        NetworkPlayerSync s = go.AddComponent<NetworkPlayerSync>();
        // The score board starts hidden, with four rows whose places read "1." to "4.", and names
        // and times empty.
        GameObject board = Off(Obj("ScoreBoard", go));
        for (int i = 1; i <= 4; i++)
        {
            GameObject row = Obj("scoreRow", board);
            Txt("Place", row, i + ".");
            Txt("PlayerName", row);
            Txt("Time", row);
        }
        s.scoreBoard = board;
        s.myScoreColor = Color.yellow;
        s.arrowCanvas = Obj("ArrowCanvas");
        // The arrow (an image and a "distance" text) is built as a root object and then turned
        // into a prefab.
        GameObject arrow = Obj("Arrow");
        Img("ArrowImage", arrow);
        Txt("distance", arrow);
        s.arrowPrefab = EngineHost.MakePrefab(arrow);
        // Four colours, one per score board row.
        s.playerColors = new[] { Color.red, Color.green, Color.blue, Color.yellow };
        s.messageVIewer = mv;
        s.player = runner;
        // The BotHandler gets its own root object, apart from the sync object.
        Obj("BotHandler").AddComponent<BotHandler>();
        return s;
    }

    // ---------------------------------------------------------------- menu

    static void BuildMenu()
    {
        // The menu camera sits at the origin with size 5; the level camera is placed elsewhere.
        MainCamera(0, 0, 5);
        SceneChanger changer = Obj("SceneChanger").AddComponent<SceneChanger>();
        MessageViewer mv = Messages();
        // The loading screen starts hidden; its LoadingScreen writes to a Text on the same object.
        GameObject loading = Off(Obj("LoadingScreen"));
        loading.AddComponent<LoadingScreen>().text = Label(loading, "");
        // The runner also appears in the menu as the preview the Style screen restyles.
        GameObject runner = Runner(1, 0); // not at the origin, as in the levels
        TouchControls(); // the runner is the player's while queued
        GameObject mainMenu = Obj("MainMenu");
        LevelChooserHandler chooser = Obj("LevelChooser").AddComponent<LevelChooserHandler>();
        DailyChallenegeHandler challenge = Obj("DailyChallenge").AddComponent<DailyChallenegeHandler>();
        Style style = Obj("Style").AddComponent<Style>();
        ShopViewHandler shop = Obj("Shop").AddComponent<ShopViewHandler>();
        GameObject popupGo = Obj("Popup");

        // Main menu: the menus that the pop-up viewer and the queue hide.
        Btn("Solo", mainMenu, "Solo").AddComponent<Solo>().levelChooser = chooser;
        // Online shares the message viewer, level chooser and loading screen with the other menu
        // pieces.
        Online online = Btn("Online", mainMenu, "Online").AddComponent<Online>();
        online.messageViwer = mv;
        online.levelChooser = chooser;
        online.loadingScreen = loading;
        // These buttons carry only a label and no component; a press on them must name a component
        // that lives elsewhere, which Play finds by type across the scene.
        Btn("ChallengeButton", mainMenu, "Daily challenge");
        Btn("StyleButton", mainMenu, "Style");
        Btn("TicketShopButton", mainMenu, "Ticket shop");
        Btn("LevelPackShopButton", mainMenu, "Level pack shop");
        Btn("CharShopButton", mainMenu, "Character shop");
        Btn("SpecialShopButton", mainMenu, "Special shop");
        GameObject stars = Obj("Stars", mainMenu);
        Label(stars, "");
        // The updater sits on the same object as its empty label, which it is expected to fill.
        stars.AddComponent<StarNumTextUpdater>();
        GameObject tickets = Obj("Tickets", mainMenu);
        Label(tickets, "");
        tickets.AddComponent<TicketNumTextUpdater>();
        GameObject quests = Obj("DailyQuests", mainMenu);
        // DailyVisualizer writes to a TextMesh on the same object, which the screen output also
        // reads.
        quests.AddComponent<DailyVisualizer>().text = quests.AddComponent<TextMesh>();
        GameObject controls = Obj("Controls", mainMenu);
        SoundToggle sound = Obj("Sound", controls).AddComponent<SoundToggle>();
        // The sound label is a child of the Sound object; gray is the colour for the disabled
        // state.
        sound.textComponent = Txt("SoundLabel", sound.gameObject, "Sound");
        sound.disabledTextColor = Color.gray;
        QuitGame quit = Btn("Quit", controls, "Quit").AddComponent<QuitGame>();
        GameObject options = Btn("Options", controls, "Options");
        ResetUserData reset = options.AddComponent<ResetUserData>();
        reset.resetButton = Btn("ResetButton", options, "Reset user data");
        // Pressing "Options Button.onClick" runs this listener, which flips the reset button
        // between active and inactive; it starts active.
        options.AddComponent<Button>().onClick.AddListener(() => reset.resetButton.SetActive(!reset.resetButton.activeSelf));
        GameObject playerName = Obj("PlayerName", controls);
        // The InputField is on the same object as PlayerNameInput, so a press with an argument
        // sets the field's text before the named method runs.
        playerName.AddComponent<PlayerNameInput>().inputField = playerName.AddComponent<InputField>();

        // Level chooser: LevelChooser / canvas / ScrollView / Packs / Pack<p> / Levels / Pack<p>Level<l>.
        GameObject canvas = Obj("ChooserCanvas", chooser.gameObject);
        // The chooser's canvas is a child of LevelChooser, so its texts show as
        // "ChooserCanvas/...".
        chooser.canvas = canvas;
        chooser.header = Txt("Header", canvas);
        GameObject onlineTickets = Obj("OnlineTickets", canvas);
        Label(onlineTickets, "");
        onlineTickets.AddComponent<TicketNumTextUpdater>();
        chooser.onlineTickets = onlineTickets;
        chooser.quickjoinButton = Btn("QuickJoin", canvas, "Quick join");
        chooser.randomButton = Btn("Random", canvas, "Random race");
        Btn("ChooserShop", canvas, "Buy level packs");
        // The Back button's only action is the listener calling chooser.hide().
        Btn("ChooserBack", canvas, "Back").AddComponent<Button>().onClick.AddListener(() => chooser.hide());
        GameObject packs = Obj("Packs", Obj("ScrollView", canvas));
        LevelPack[] levelPacks = LevelManager.getInstance().getLevelPacks();
        // Packs are numbered from 1 while the array is indexed from 0; each pack gets exactly five
        // slots, e.g. pack 2, level 3 is the object "Pack2Level3".
        for (int p = 1; p <= levelPacks.Length; p++)
        {
            GameObject pack = Obj("Pack" + p, packs);
            LevelpackHandler lp = pack.AddComponent<LevelpackHandler>();
            lp.name = Txt("PackName", pack);
            lp.levelImage = Img("PackImage", pack);
            GameObject levels = Obj("Levels", pack);
            for (int l = 1; l <= 5; l++) LevelSlot("Pack" + p + "Level" + l, levels);
        }
        chooser.sceneChanger = changer;
        chooser.loadingScreen = loading;
        chooser.shopViewHandler = shop;
        chooser.mv = mv;
        // Four star sprites, for 0 to 3 stars, named by their count.
        chooser.starImage0 = Spr("0 stars");
        chooser.starImage1 = Spr("1 star");
        chooser.starImage2 = Spr("2 stars");
        chooser.starImage3 = Spr("3 stars");
        chooser.dailyChallengehandler = challenge;

        // Daily challenge screen.
        GameObject challengeScreen = Off(Obj("ChallengeScreen", challenge.gameObject));
        challenge.dailyChallengeScreen = challengeScreen;
        challenge.rank = Txt("Rank", challengeScreen);
        challenge.ranklistPlaceAndName = Txt("RanklistNames", challengeScreen);
        challenge.ranklistTime = Txt("RanklistTimes", challengeScreen);
        challenge.timeChallengeLeft = Txt("TimeLeft", challengeScreen);
        LevelHandler challengeLevel = LevelSlot("ChallengeLevel", challengeScreen);
        // This slot is flagged as the daily challenge level and gets the chooser, unlike the pack
        // slots.
        challengeLevel.dailyChallengeLevel = true;
        challengeLevel.levelchooserHandler = chooser;
        challenge.level = challengeLevel;
        Text rewards = Txt("Rewards", challengeScreen);
        // DailyChallengeInfo writes to the "Rewards" text on its own object.
        rewards.gameObject.AddComponent<DailyChallengeInfo>().text = rewards;
        Btn("ChallengeClose", challengeScreen, "Close");
        challenge.loadinglayer = loading;
        challenge.mv = mv;
        challenge.yourTimeColor = Color.yellow;

        // Style screen: one toggle per option (label as first Text child) with its star number beside it.
        GameObject styleMenu = Off(Obj("StyleMenu", style.gameObject));
        style.menu = styleMenu;
        style.styleManager = runner.GetComponent<StyleManager>();
        style.lockImage = Spr("lock");
        style.shop = shop;
        style.mv = mv;
        style.scrollbar = Obj("StyleScrollbar", styleMenu).AddComponent<Scrollbar>();
        // Local builder for one option: "<field>Toggle" with a "Label" text child, plus a sibling
        // "<field>Stars" text in the group that goes out to the matching Style field. E.g. "ccRed"
        // gives "ccRedToggle" and "ccRedStars" under "Colors".
        Toggle Option(GameObject group, string field, string label, out Text starText)
        {
            GameObject go = Obj(field + "Toggle", group);
            Toggle t = go.AddComponent<Toggle>();
            Txt("Label", go, label);
            starText = Txt(field + "Stars", group);
            return t;
        }
        GameObject colors = Obj("Colors", styleMenu);
        style.ccStandardToggle = Option(colors, "ccStandard", "Standard", out style.ccStandardStarNumText);
        style.ccRedToggle = Option(colors, "ccRed", "Red", out style.ccRedStarNumText);
        style.ccGreenToggle = Option(colors, "ccGreen", "Green", out style.ccGreenStarNumText);
        style.ccBlueToggle = Option(colors, "ccBlue", "Blue", out style.ccBlueStarNumText);
        style.ccYellowToggle = Option(colors, "ccYellow", "Yellow", out style.ccYellowStarNumText);
        GameObject trails = Obj("Trails", styleMenu);
        style.tNoneToggle = Option(trails, "tNone", "No trail", out style.tNoneStarNumText);
        style.t1Toggle = Option(trails, "t1", "Trail 1", out style.t1StarNumText);
        style.t2Toggle = Option(trails, "t2", "Trail 2", out style.t2StarNumText);
        style.t3Toggle = Option(trails, "t3", "Trail 3", out style.t3StarNumText);
        GameObject particles = Obj("Particles", styleMenu);
        style.pNoneToggle = Option(particles, "pNone", "No particles", out style.pNoneStarNumText);
        style.pCircleToggle = Option(particles, "pCircle", "Circle", out style.pCircleStarNumText);
        style.pRingToggle = Option(particles, "pRing", "Ring", out style.pRingStarNumText);
        style.pStarToggle = Option(particles, "pStar", "Star", out style.pStarStarNumText);
        GameObject richRow = Obj("RichRow", particles);
        Img("RichLock", richRow);   // the lock overlay: the first Image under the RICH toggle's parent
        style.pRichToggle = Option(richRow, "pRich", "Rich", out style.pRichStarNumText);
        // The lock button shares the row with the Rich toggle and its lock image, after both of
        // them.
        Btn("lockButton", richRow, "unlock in the special shop");
        GameObject characters = Obj("Characters", styleMenu);
        // The characters group carries its own reference to the shared message viewer.
        characters.AddComponent<MessageViewerRef>().mv = mv;
        // Nineteen slots, Char0 to Char18, one per model from CharacterModels; each has a head
        // image, a name, a "current" mark and a "locked" layer.
        for (int i = 0; i < 19; i++)
        {
            GameObject slot = Obj("Char" + i, characters);
            StyleMenuCharacterModelHandler h = slot.AddComponent<StyleMenuCharacterModelHandler>();
            h.headImage = Img("Head", slot);
            h.name = Txt("Name", slot);
            h.currentModelmark = Txt("Current", slot, "current").gameObject;
            h.lockLayer = Txt("Locked", slot, "locked").gameObject;
        }
        Btn("StyleClose", styleMenu, "Close");

        // Shop: one view per kind, all hidden until a show method runs.
        GameObject ticketView = Off(Obj("TicketShop", shop.gameObject));
        BuyTicketHandler buyTickets = ticketView.AddComponent<BuyTicketHandler>();
        buyTickets.ticketPrice20 = Txt("Tickets20", ticketView);
        buyTickets.ticketPrice50 = Txt("Tickets50", ticketView);
        buyTickets.ticketPrice150 = Txt("Tickets150", ticketView);
        buyTickets.ticketPrice500 = Txt("Tickets500", ticketView);
        GameObject packView = Off(Obj("LevelPackShop", shop.gameObject));
        packView.AddComponent<BuyLevelPackHandler>().allLevelpacksImage = Spr("all level packs");
        for (int i = 0; i < levelPacks.Length; i++)   // item 0 is "all", then one per non-tutorial pack
        {
            // Each item is a Button with image, name and price children and a hidden "bought"
            // text.
            GameObject item = Obj("LevelPackItem" + i, packView);
            item.AddComponent<Button>();
            Img("Image", item);
            Txt("name", item);
            Txt("price", item);
            Off(Txt("boughtImage", item, "bought").gameObject);
        }
        GameObject charView = Off(Obj("CharShop", shop.gameObject));
        BuyCharHandler buyChars = charView.AddComponent<BuyCharHandler>();
        buyChars.allPrice = Txt("CharPackAll", charView);
        // Each "Owned" mark is a child of its price text, so screen output shows it as
        // "CharPackCop/Owned: owned" and so on.
        buyChars.allLock = Txt("Owned", buyChars.allPrice.gameObject, "owned").gameObject;
        buyChars.copPrice = Txt("CharPackCop", charView);
        buyChars.copLock = Txt("Owned", buyChars.copPrice.gameObject, "owned").gameObject;
        buyChars.ninjaPrice = Txt("CharPackNinja", charView);
        buyChars.ninjaLock = Txt("Owned", buyChars.ninjaPrice.gameObject, "owned").gameObject;
        buyChars.zombiePrice = Txt("CharPackZombie", charView);
        buyChars.zombieLock = Txt("Owned", buyChars.zombiePrice.gameObject, "owned").gameObject;
        GameObject specialView = Off(Obj("SpecialShop", shop.gameObject));
        BuySpecialHandler buySpecial = specialView.AddComponent<BuySpecialHandler>();
        buySpecial.richPrice = Txt("SpecialRich", specialView);
        buySpecial.richLock = Txt("Owned", buySpecial.richPrice.gameObject, "owned").gameObject;
        shop.ticketView = ticketView;
        shop.levelpackView = packView;
        shop.charView = charView;
        shop.specialView = specialView;
        // ShopClose is an empty object with no component.
        Obj("ShopClose", shop.gameObject);

        // Pop-up viewer of the game events; PopupClose stands in for the hide animation and its end event.
        popupGo.AddComponent<Animator>();
        // The viewer hides mainMenu and controls while it shows an event.
        GameEventViewer popup = popupGo.AddComponent<GameEventViewer>();
        popup.CameraMiddle = Obj("CameraMiddle", popupGo);
        popup.toggleMenu = mainMenu;
        popup.toggleControl = controls;
        GameObject popupCanvas = Obj("PopupCanvas", popupGo);
        popup.canvas = popupCanvas;
        popup.rocketLauncherContainer = Obj("Rockets", popupCanvas);
        // Three rocket effects under "Rockets", each showing "*" while playing.
        for (int i = 1; i <= 3; i++) Fx("Rocket" + i, popup.rocketLauncherContainer, "*");
        popup.message = Txt("PopupMessage", popupCanvas);
        popup.styleImage = Img("PopupImage", popupCanvas);
        popup.star = Spr("star");
        popup.star1 = Spr("1 star");
        popup.star2 = Spr("2 stars");
        popup.star3 = Spr("3 stars");
        popup.onlineTicket = Spr("online ticket");
        popup.rank = Spr("rank");
        popup.style = Spr("style");
        Button close = Obj("PopupClose", popupCanvas).AddComponent<Button>();
        // The message is cleared after GameEventShown, so the screen output no longer lists the
        // pop-up's text once it is closed.
        close.onClick.AddListener(() => { popup.hideAnimation(); popup.GameEventShown(); popup.message.text = ""; });

        // Online queue.
        GameObject queueGo = Obj("Queue");
        // The queue manager and its PhotonView share the "Queue" object.
        queueGo.AddComponent<PhotonView>();
        NetworkQueueManager queue = queueGo.AddComponent<NetworkQueueManager>();
        // The Leave queue button is a hidden root object, and LeaveQueue gets that same object as
        // its button.
        GameObject leaveGo = Off(Btn("LeaveQueue", null, "Leave queue"));
        LeaveQueue leave = leaveGo.AddComponent<LeaveQueue>();
        leave.button = leaveGo;
        leave.networkQueueManager = queue;
        // The queue's labels sit under the Leave queue button, so they show only while queued.
        GameObject countdownGo = Obj("Countdown", leaveGo);
        GameStartCountdown countdown = countdownGo.AddComponent<GameStartCountdown>();
        countdown.text = Label(countdownGo, "");
        // Only the main menu is listed for the queue to toggle.
        queue.toggleGameObjects = new[] { mainMenu };
        queue.leaveQueue = leave;
        queue.quitGame = quit;
        queue.gameStartCountdown = countdown;
        // The player-count label is another child of the Leave queue button.
        queue.playerInQueueLabel = Txt("QueuePlayers", leaveGo);
        queue.loadingScreen = loading;
        queue.sceneChanger = changer;
        // The menu's sync gets the same runner and message viewer the rest of the menu uses.
        NetSync(runner, mv);

        // Menu-time uploads and updates.
        Obj("RunRouteUploader").AddComponent<RunRouteUploader>();
        // The pledge updater has no fields to wire; like the route uploader, it needs only its
        // object.
        Obj("PledgeUpdater").AddComponent<PledgeUpdater>();
        // The challenge time handler shares the menu's message viewer.
        Obj("DailyChallengeLevelTimeHandler").AddComponent<DailyChallengeLevelTimeHandler>().mv = mv;
    }

    // ---------------------------------------------------------------- level

    /// <summary>
    /// One layout for every level: start at x 1, the start cage at 2, checkpoints at 1 and 10, a death
    /// zone at 20 (jump over it), a camera zone at 25 and the goal at 30. Nothing starts at the origin:
    /// the racers' sync takes an all-zero position for "no update yet".
    /// </summary>
    static void BuildLevel()
    {
        // The camera looks at x 15, the middle of the 0 to 30 run, with size 10.
        MainCamera(15, 0, 10);
        SceneChanger changer = Obj("SceneChanger").AddComponent<SceneChanger>();
        MessageViewer mv = Messages();
        // The runner starts at x 1, on the first checkpoint and left of the start cage at x 2.
        GameObject runner = Runner(1, 0);
        TouchControls();

        Timer timer = Obj("Timer").AddComponent<Timer>();
        timer.timerText = Txt("TimerText", timer.gameObject);
        StartRace start = Obj("StartRace").AddComponent<StartRace>();
        // The start cage is a child of StartRace at x 2, with a solid collider 0.5 wide and 20
        // high across the run.
        start.playerCache = Obj("StartCage", start.gameObject, 2, 0);
        Box(start.playerCache, 0.5f, 20, false);
        start.timer = timer;
        // Two prefabs: the countdown numbers with empty text and the "GO!" message.
        start.countdownNumPrefab = FxPrefab("Countdown", "");
        start.countdownGoPrefab = FxPrefab("Go", "GO!");

        CheckPointManager checkpoints = Obj("Checkpoints").AddComponent<CheckPointManager>();
        // Two death messages, "Ouch!" and "Oops!", both as prefabs named "DeathInfo".
        checkpoints.deathInfoPrefab = new[] { FxPrefab("DeathInfo", "Ouch!"), FxPrefab("DeathInfo", "Oops!") };
        for (int i = 0; i < 2; i++)
        {
            // Checkpoint0 sits at x 1 and Checkpoint1 at x 10; only Checkpoint0 starts activated.
            GameObject go = Obj("Checkpoint" + i, checkpoints.gameObject, i == 0 ? 1 : 10, 0);
            Checkpoint cp = go.AddComponent<Checkpoint>();
            Box(go, 1, 20);
            Fx("CheckpointEffect", go, "Checkpoint!");
            // The respawn point is a child at local 0, so it matches its checkpoint's position.
            cp.respawnPosition = Obj("RespawnPosition", go);
            cp.isActivated = i == 0;
        }
        // A 2 by 2 trigger at x 20 on the run path, small enough to jump over.
        GameObject death = Obj("DeathZone", null, 20, 0);
        death.AddComponent<Death>();
        Box(death, 2, 2);

        GameObject goalGo = Obj("Goal", null, 30, 0);
        Goal goal = goalGo.AddComponent<Goal>();
        // The goal trigger at x 30 is 40 high, so the runner cannot pass above or below it.
        Box(goalGo, 1, 40);
        // The Back, Restart and Queue again buttons are root objects, and each component gets its
        // own object as its button.
        GameObject back = Btn("Back", null, "Menu");
        BackToMenu backToMenu = back.AddComponent<BackToMenu>();
        backToMenu.button = back;
        backToMenu.sceneChanger = changer;
        GameObject restart = Btn("Restart", null, "Restart");
        restart.AddComponent<Restart>().button = restart;
        GameObject queueAgain = Btn("QueueAgain", null, "Queue again");
        queueAgain.AddComponent<QueueAgain>().button = queueAgain;
        goal.timer = timer;
        goal.restartButton = restart;
        goal.queueAgainButton = queueAgain;
        goal.backButton = back;
        GoalPrefabs prefabs = Obj("GoalPrefabs").AddComponent<GoalPrefabs>();
        prefabs.timeToGoalPrefab = FxPrefab("TimeToGoal", "");
        prefabs.goal1StarPrefab = FxPrefab("GoalMessage", "1 star");
        prefabs.goal2StarPrefab = FxPrefab("GoalMessage", "2 stars");
        prefabs.goal3StarPrefab = FxPrefab("GoalMessage", "3 stars");
        prefabs.stars = Obj("GoalStars", prefabs.gameObject).AddComponent<BeatingGameObject>();
        // The three star texts ("*", "**", "***") start hidden under the beating "GoalStars"
        // object.
        prefabs.goal1Star = Off(Txt("Goal1Star", prefabs.stars.gameObject, "*").gameObject);
        prefabs.goal2Star = Off(Txt("Goal2Star", prefabs.stars.gameObject, "**").gameObject);
        prefabs.goal3Star = Off(Txt("Goal3Star", prefabs.stars.gameObject, "***").gameObject);
        prefabs.startAtGoal = Obj("StartAtGoal", prefabs.gameObject).AddComponent<BeatingGameObject>();
        goal.goalprefabs = prefabs;
        GameObject soundGo = Obj("SoundManager");
        // The cheers AudioSource sits on the same object as the sound manager.
        soundGo.AddComponent<GeneralSoundManager>().cheers = soundGo.AddComponent<AudioSource>();

        NetSync(runner, mv);

        // Level objects, placed off the run path (y 0).
        GameObject platform = Obj("Platform", null, 5, 5);
        // Kinematic, so physics does not move it; AutoMove carries it at speed 2 between the stops
        // at (8, 5) and (8, 8).
        platform.AddComponent<Rigidbody2D>().isKinematic = true;
        Box(platform, 3, 0.5f);
        AutoMove move = platform.AddComponent<AutoMove>();
        move.speed = 2;
        move.posObjects = new[] { Obj("PlatformStop1", null, 8, 5), Obj("PlatformStop2", null, 8, 8) };
        // The rotators and the beater sit at y 6, above the run path.
        Obj("Rotator", null, 12, 6).AddComponent<AutoRotate>();
        Obj("StepRotator", null, 14, 6).AddComponent<AutoRotateStep>();
        Obj("Beater", null, 16, 6).AddComponent<BeatingGameObject>().animateStart = true;
        GameObject zone = Obj("CameraZone", null, 25, 0);
        Box(zone, 1, 40);
        CameraRotator rotator = zone.AddComponent<CameraRotator>();
        // The camera zone at x 25 rotates to 10 at speed 20 and stops no other rotators.
        rotator.rotateTo = true;
        rotator.rotateToValue = 10;
        rotator.rotateSpeed = 20;
        rotator.rotatorsToStopOnTrigger = new CameraRotator[0];
        GameObject spinner = Obj("Spinner", null, 18, 6);
        spinner.AddComponent<ChildGameObjectSpinner>();
        // Three children, Spin1 to Spin3, for the spinner to turn.
        for (int i = 1; i <= 3; i++) Obj("Spin" + i, spinner);
        SpawnObject spawner = Obj("Spawner", null, 22, 10).AddComponent<SpawnObject>();
        // The spawned object is an empty prefab, spawned at half scale from (22, 10).
        spawner.spawnObject = EngineHost.MakePrefab(Obj("Spawned"));
        spawner.scale = 0.5f;
        GameObject switchGo = Obj("CameraSwitch");
        CameraSwitch cameraSwitch = switchGo.AddComponent<CameraSwitch>();
        cameraSwitch.text = Label(switchGo, "");
        GameObject overview = Obj("Overview", switchGo, 15, 0);
        // The overview camera starts active at local x 15 with size 20; the closeup camera starts
        // hidden with size 5.
        overview.AddComponent<Camera>().orthographicSize = 20;
        GameObject closeup = Off(Obj("Closeup", switchGo));
        closeup.AddComponent<Camera>().orthographicSize = 5;
        cameraSwitch.objects = new[] { overview, closeup };
    }
}
