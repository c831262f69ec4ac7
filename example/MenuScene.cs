// Scene 1 "menu": the menu controller (tagged GameController, with its controller navigation and
// Google Play helpers), the background music and the Canvas with what the menu scripts name:
// main buttons, options and tutorial, credits, history, quit, loading, the shop (tabs, profile
// with the standings, items, letters) and the world map (worlds, objective icons, dialogs).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static RyanaHost.Kit;

namespace RyanaHost
{
    /// <summary>
    /// Builds the menu scene in code. Each panel is created and at once stored in the matching
    /// GameMenuController field, and the two pad navigation controllers receive their element, tab
    /// and panel lists in build order.
    /// </summary>
    public static class MenuScene
    {
        // ShopItem rows: product type, gameplayID, coins, punk coins, unlock level (skins 0..3 have atlases)
        static readonly int[,] s_items = {
            { 0, 0, 0, 0, 0 }, { 0, 1, 300, 0, 0 }, { 0, 2, 0, 10, 2 }, { 0, 3, 1500, 0, 5 },
            { 1, 0, 0, 0, 0 }, { 1, 1, 500, 0, 1 }, { 1, 2, 0, 15, 3 }, { 1, 3, 2500, 0, 6 },
            { 2, 1, 200, 0, 0 }, { 2, 2, 400, 0, 1 }, { 2, 3, 0, 5, 2 }, { 2, 4, 0, 10, 3 }, { 2, 5, 1000, 0, 4 } };
        /// <summary>
        /// World names indexed by levelID - 1, so World 1 is The Docks.
        /// </summary>
        static readonly string[] s_worlds = { "The Docks", "Factory District", "Balloon Skies", "Old Town Rooftops", "The Clock Tower" };
        /// <summary>
        /// Tab order, shared by the onTab handlers and the pad controller's tab list; the text id
        /// drops spaces, e.g. ShopTabGetCoins.
        /// </summary>
        static readonly string[] s_tabs = { "Customize", "Vehicles", "Profile", "Get Coins", "Powerups", "Letters" };
        /// <summary>
        /// Profile stat names, in the order the Status label fields are assigned from them.
        /// </summary>
        static readonly string[] s_profile = { "Best Score", "Best Distance", "Best Messages", "Total Games", "Total Distance", "Total Messages", "Total Money", "Total Money Punk" };

        /// <summary>
        /// A Text named name with a TPLocalizedText for id, returned so callers can keep the Text.
        /// </summary>
        static Text Loc(Transform parent, string name, string id)
        {
            Text t = Text(parent, name);
            t.gameObject.Add<TPLocalizedText>(l => l.TextID = id);
            return t;
        }

        /// <summary>
        /// With no id, the button gets no localized Text child.
        /// </summary>
        static Button Btn(Transform parent, string name, UnityAction onClick, string id = null)
        {
            Button b = Button(parent, name, onClick);
            if (id != null) Loc(b.transform, "Text", id);
            return b;
        }

        /// <summary>
        /// Panels start inactive unless asked otherwise.
        /// </summary>
        static Transform Panel(string name, Transform parent, bool active = false)
        {
            GameObject go = Ui(name, parent);
            go.SetActive(active);
            return go.transform;
        }

        public static void Build()
        {
            Go("Main Camera", null, "MainCamera").Add<Camera>();
            GameObject events = Go("EventSystem");
            events.Add<EventSystem>();
            events.Add<StandaloneInputModule>(m => m.submitButton = "x360 Button A");  // pad A is Submit
            GameObject music = Go("BackgroundMusic");
            music.Add<AudioSource>(a => a.loop = true);

            // Built before the Canvas so that its Start hides PanelWorlds before the map's own Starts run
            GameObject ctl = Go("GameMenuController", null, "GameController");
            ctl.Add<AudioSource>();
            // The controller gets the music object, not its AudioSource.
            GameMenuController g = ctl.Add<GameMenuController>(c => c.m_audioSourceBackgroundMusic = music);
            FillClips(g);
            ctl.Add<XboxUIButtonController>(x => x.buttonDelaySet = .2f);
            // Both pad controllers start disabled with a .2 button delay; the status one also gets
            // a scroll delay of 2 and a link back to the menu controller.
            XboxUIOptionsButtonController xo = ctl.Add<XboxUIOptionsButtonController>(x => { x.buttonDelaySet = .2f; x.enabled = false; });
            XboxUIStatusButtonController xs = ctl.Add<XboxUIStatusButtonController>(x => { x.buttonDelaySet = .2f; x.buttonDelayScroll = 2; x.gameMenuController = g; x.enabled = false; });
            GooglePlayManager gp = ctl.Add<GooglePlayManager>();

            Transform canvas = Ui("Canvas", null).transform;
            canvas.gameObject.Add<Canvas>();

            // Apart from PanelWorlds, the main buttons are the only top-level panel here that
            // starts active.
            Transform buttons = Panel("Panel Buttons", canvas, true);
            g.PanelButtons = buttons.gameObject;
            Btn(buttons, "Button Play", () => g.Play(false), "MenuPlay");
            Btn(buttons, "Button Shop", () => g.Status(true), "MenuShop");
            Btn(buttons, "Button Options", () => g.Options(true), "MenuOptions");
            Btn(buttons, "Button History", () => g.OnHistoryPanel(true), "MenuHistory");
            Btn(buttons, "Button Credits", () => g.Credits(true), "MenuCredits");
            Btn(buttons, "Button Quit", () => g.QuitGame(true), "MenuQuit");
            Btn(buttons, "Button Google Login", gp.Login);
            Btn(buttons, "Button Achievements", gp.ShowAchievementsUI);
            Btn(buttons, "Button Leaderboards", gp.ShowLeaderboardsUI);

            // Options: the three toggles, then the buttons (XboxUIOptionsButtonController's elements 0..2 are toggles)
            Transform options = Panel("Panel Options", canvas);
            g.PanelOptions = options.gameObject;
            UnityAction[] onToggle = { g.ToggleMusic, g.ToggleSound, g.ToggleBilling };
            string[] names = { "Music", "Sound", "Billing" };
            Toggle[] toggles = new Toggle[3];
            for (int i = 0; i < 3; i++)
            {
                // Copying the action into a per-iteration local fixes it for this toggle; a lambda
                // reading onToggle[i] would see i after the loop, which is 3.
                UnityAction a = onToggle[i];
                // The toggle's new value is ignored; each change just calls the toggle action.
                toggles[i] = Toggle(options, "Toggle " + names[i], _ => a());
                Loc(toggles[i].transform, "Label", "Menu" + names[i]);
                xo.elementList.Add(toggles[i].gameObject);
            }
            // The same three toggles are also kept on the controller by name.
            g.toggleMusic = toggles[0]; g.toggleSound = toggles[1]; g.toggleBilling = toggles[2];
            // Tutorial and BACK follow the toggles as elements 3 and 4.
            xo.elementList.Add(Btn(options, "Button Tutorial", () => g.Tutorial(true), "MenuTutorial").gameObject);
            xo.elementList.Add(Btn(options, "Button BACK", () => g.Options(false), "MenuBack").gameObject);

            Transform tutorial = Panel("Panel Tutorial", canvas);
            g.PanelTutorial = tutorial.gameObject;
            // The two tutorial texts start on the keyboard-left and first help ids.
            g.TutorialTextIzda = Loc(tutorial, "TutorialTextIzda", "OptionsTutorialKeyboardLeft").gameObject;
            g.TutorialTextDcha = Loc(tutorial, "TutorialTextDcha", "TutorialHelp01").gameObject;
            Btn(tutorial, "Button BACK", () => g.Tutorial(false), "MenuBack");

            Transform credits = Panel("Panel Credits", canvas);
            g.PanelCredits = credits.gameObject;
            g.TextCredits = Text(credits, "TextCredits");
            // The English credits text is loaded once, at build time.
            g.creditsTextEN = Resources.Load<TextAsset>("Credits/CreditsEN");
            Btn(credits, "Button BACK", () => g.Credits(false), "MenuBack");

            Transform history = Panel("Panel History", canvas);
            g.PanelHistory = history.gameObject;
            Transform paper = Ui("HistoryPaper", history).transform;
            // Eight pages, HistoryPage01 to HistoryPage08, with ids History01 to History08.
            for (int k = 1; k <= 8; k++) Loc(paper, "HistoryPage0" + k, "History0" + k);
            // The paging buttons carry no label.
            Btn(history, "Button Prev", g.OnHistoryPagePrev);
            Btn(history, "Button Next", g.OnHistoryPageNext);
            Btn(history, "Button BACK", () => g.OnHistoryPanel(false), "MenuBack");

            Transform quit = Panel("Panel Quit", canvas);
            g.PanelQuit = quit.gameObject;
            g.QuitSure = Loc(quit, "QuitSure", "MenuQuitSure");
            // Yes and No get no label text.
            Btn(quit, "Button Yes", g.ConfirmQuit);
            Btn(quit, "Button No", g.CancelQuit);

            // Shop and world map come after the simple panels and before Loading, so Loading is
            // the last Canvas child.
            BuildShop(canvas, g, xs);
            BuildWorlds(canvas, g);

            Transform loading = Panel("Panel Loading", canvas);
            g.PanelLoading = loading.gameObject;
            g.LoadingBar = Image(loading, "Loading Bar").gameObject;
        }

        /// <summary>
        /// Builds the shop panel, its six tabs and content panels, and fills the status pad
        /// controller's tab and panel lists.
        /// </summary>
        static void BuildShop(Transform canvas, GameMenuController g, XboxUIStatusButtonController xs)
        {
            Transform shop = Panel("Panel Shop", canvas);
            g.PanelShop = shop.gameObject;
            UnityAction[] onTab = { g.Customize, g.Vehicles, g.Profile, g.GetCoins, g.Powerups, g.Letters };
            // Tabs are added to tabList in s_tabs order, each bound to the handler at the same
            // index.
            for (int i = 0; i < s_tabs.Length; i++) xs.tabList.Add(Btn(shop, "Tab " + s_tabs[i], onTab[i], "ShopTab" + s_tabs[i].Replace(" ", "")));
            Btn(shop, "Button BACK", () => g.Status(false), "MenuBack");

            // The money and level strip starts active inside the shop.
            Transform superior = Panel("Panel Superior", shop, true);
            g.StatusMoney = Text(superior, "Money");
            g.StatusMoneyPunk = Text(superior, "MoneyPunk");
            g.PlayerXPLevel = Text(superior, "XPLevel");
            // This button gets no click action here; only its BillingButton tag marks it.
            Button(superior, "Button Get Coins").gameObject.tag = "BillingButton";

            Transform profile = Panel("Panel Profile", shop);
            Text[] numbers = new Text[s_profile.Length];
            // One text per profile stat, named after it and assigned to the controller in
            // s_profile order.
            for (int i = 0; i < numbers.Length; i++) numbers[i] = Text(profile, s_profile[i]);
            g.StatusLabelBestScoreNumber = numbers[0]; g.StatusLabelBestDistanceNumber = numbers[1]; g.StatusLabelBestMessagesNumber = numbers[2];
            g.StatusLabelTotalGamesNumber = numbers[3]; g.StatusLabelTotalDistanceNumber = numbers[4]; g.StatusLabelTotalMessagesNumber = numbers[5];
            g.StatusLabelTotalMoneyNumber = numbers[6]; g.StatusLabelTotalMoneyPunkNumber = numbers[7];
            Transform standings = Panel("Panel Standings", profile, true);
            standings.gameObject.Add<LeaderboardsController>(l => l.isScoreScreen = true);
            // The standings list has ten rows, Score (0) to Score (9).
            for (int i = 0; i < 10; i++) Text(standings, "Score (" + i + ")");

            Transform[] grids = new Transform[3];
            string[] types = { "Custom", "Vehicles", "Powerups" };
            // One grid per ProductType, each under an inactive Panel Shop Custom, Vehicles or
            // Powerups.
            for (int p = 0; p < 3; p++) grids[p] = Ui("Grid", Panel("Panel Shop " + types[p], shop)).transform;
            // Column 0 of each s_items row is the ProductType and picks the grid; e.g. { 1, 2, 0,
            // 15, 3 } puts a vehicle with gameplayID 2, no coin price, 15 punk coins and unlock
            // level 3 into grids[1].
            for (int r = 0; r < s_items.GetLength(0); r++) Item(grids[s_items[r, 0]], r);

            // The loading notice: shown when the shop first opens, ShopWaitController hides it once the items are there
            GameObject wait = Panel("Panel Wait", shop, true).gameObject;
            // It is given the Custom grid and the localized ShopLoading message.
            wait.Add<ShopWaitController>(w => { w.GridCustom = grids[0].gameObject; w.message = Loc(wait.transform, "Message", "ShopLoading"); });

            Transform letters = Panel("Panel Shop Letters", shop);
            Transform read = Panel("Panel Read Letters", shop);
            g.PanelReadLetters = read.gameObject;
            GameObject letter = Image(read, "Letter").gameObject;
            // letters moves to animation, where CartaBehaviour is attached, with no trigger named;
            // animation goes to Atencion on the Atencion trigger and comes back with none.
            Animator animator = letter.Add<Animator>(a => a.runtimeAnimatorController = new RuntimeAnimatorController("Carta").Layer("Base")
                .State("letters", 1f).State("animation", 1f, true).State("Atencion", 0.5f).Behaviour<CartaBehaviour>("animation")
                .Transition("letters", "animation").Transition("animation", "Atencion", "Atencion").Transition("Atencion", "animation"));
            Text letterText = Text(letter.transform, "Letter Text");
            Scrollbar scrollbar = Ui("Scrollbar", letter.transform).Add<Scrollbar>();
            LettersItem first = null;
            // Ten letter entries; letter n unlocks at level n - 1, so letter 1 is open from level
            // 0.
            for (int n = 1; n <= 10; n++)
            {
                GameObject item = Image(letters, "Letter " + n).gameObject;
                LettersItem li = item.Add<LettersItem>(l =>
                {
                    l.letterNumber = n; l.unlockAtLevel = n - 1; l.PanelReadLetters = read.gameObject;
                    // All letters share the one reader panel's text, scrollbar and animator.
                    l.letterText = letterText; l.letterScrollbar = scrollbar; l.letterAnimator = animator;
                });
                Image(item.transform, "icon");
                foreach (string child in new[] { "Name", "Desc", "Owned", "Unlock at level" }) Text(item.transform, child);
                Button(item.transform, "Button select", li.ShowLetter);
                // first keeps letter 1, whose CloseLetter serves the shared close button.
                first = first ?? li;
            }
            Button(read, "Button Close", first.CloseLetter);

            // Panels are added in tab positions: Custom, Vehicles, Profile, then Panel Superior at
            // index 3 where the Get Coins tab is, then Powerups and Letters.
            foreach (Transform panel in new[] { grids[0].parent, grids[1].parent, profile, superior, grids[2].parent, letters }) xs.panelList.Add(panel.gameObject);
        }

        /// <summary>A ShopItem with the children it looks up (its Awake renames them).</summary>
        static void Item(Transform grid, int r)
        {
            // The row's product type also names the item, e.g. row 1 gives Item Custom1.
            ProductType type = (ProductType)s_items[r, 0];
            Transform item = Image(grid, "Item " + type + s_items[r, 1]).transform;
            foreach (string child in new[] { "Name", "Desc", "Prize coin", "Prize punk", "Owned", "Unlock at level" }) Text(item, child);
            item.Find("Owned").gameObject.SetActive(false);  // ShopItem only ever shows it
            Image(item, "Icon coin");
            Image(item, "Icon punk");
            // Prices, gameplay id and unlock level come straight from the s_items row.
            ShopItem si = item.gameObject.Add<ShopItem>(s =>
            {
                s.productType = type; s.gameplayID = s_items[r, 1];
                s.coinPrize = s_items[r, 2]; s.punkPrize = s_items[r, 3]; s.unlockAtLevel = s_items[r, 4];
            });
            // Buy carries the ShopBuy label; select has none.
            Btn(item, "Button comprar", si.Buy, "ShopBuy");
            Button(item, "Button select", si.Select);
            Image(item, "Icon selected");
            // Icon is created last and also stored on the ShopItem.
            si.Icon = Image(item, "Icon").gameObject;
        }

        /// <summary>
        /// Builds the world map: play button, objective icons, money texts, two dialog characters
        /// and five world buttons.
        /// </summary>
        static void BuildWorlds(Transform canvas, GameMenuController g)
        {
            // Active at load: GameMenuController.Start looks it up among active objects, then hides it
            Transform worlds = Panel("PanelWorlds", canvas, true);
            PanelWorldsManager manager = worlds.gameObject.Add<PanelWorldsManager>();
            // The play button starts hidden inside the active map panel.
            Btn(worlds, "ButtonPlay", manager.OnPlayButtonPressed, "MenuPlay").gameObject.SetActive(false);
            Transform retos = Ui("RetosIcons", worlds).transform;
            retos.gameObject.Add<RetosIconsManager>();
            // Each objective icon holds a Text child called Text.
            foreach (string icon in new[] { "RetosDistanciaIcon", "RetosMensajesIcon", "RetosPunkItemsIcon" }) Text(Ui(icon, retos).transform, "Text");
            foreach (string money in new[] { "Money", "MoneyPunk", "XPLevel" }) Text(worlds, money);
            // The protagonist slides from x -900 to -300 with direction 1, the antagonist from 900
            // to 300 with direction -1.
            Dialog(worlds, "UIProtagonistGroup", -900f, -300f, 1f, "UIRyana");
            Dialog(worlds, "UIAntagonistGroup", 900f, 300f, -1f, "UIBaron");
            for (int i = 1; i <= 5; i++)
            {
                GameObject world = Ui("World " + i, worlds);
                // World i gets levelID i and its name from s_worlds[i - 1].
                WorldButtonController wb = world.Add<WorldButtonController>(w => { w.levelID = i; w.levelName = s_worlds[i - 1]; });
                Text(world.transform, "LevelNameText", s_worlds[i - 1]);
                // The select button also carries DetectMouseOver, and each world gets a NubesLock
                // image.
                Button(world.transform, "ButtonSelectWorld", wb.OnWorldButtonPressed).gameObject.Add<DetectMouseOver>();
                Image(world.transform, "NubesLock", "NubesLock");
            }
            // BACK closes the world map through OnPanelWorlds(false).
            Btn(worlds, "Button BACK", () => g.OnPanelWorlds(false), "MenuBack");
        }

        /// <summary>A UIDlgCharacter group: it slides from x to finalX, then shows its bubble and the continue button.</summary>
        static void Dialog(Transform parent, string name, float x, float finalX, float direction, string sprite)
        {
            // The group starts at (x, 0); unlike LevelScene's Dialog, the direction is passed in
            // rather than taken from the sign of x.
            GameObject group = Ui(name, parent).At(x, 0f);
            UIDlgCharacter character = group.Add<UIDlgCharacter>(c => { c.FinalX = finalX; c.Direction = direction; });
            Image(group.transform, "UICharacter", sprite);
            Transform bubble = Image(group.transform, "DlgBubble").transform;
            // The bubble's text gets a TPLocalizedText with no id set here.
            Text(bubble, "DlgText").gameObject.Add<TPLocalizedText>();
            Btn(bubble, "DlgContinueButton", character.OnPressedContinue, "MenuContinue");
        }
    }
}
