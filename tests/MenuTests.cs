/*
 * Drives the whole game end to end. Each test builds a script of text commands (wait, click,
 * toggle, hover, joystick, axis, tap, show) and runs it through Host.Run, sometimes with a prefs
 * file made by Host.Prefs or with environment variables. It then checks either the screens printed
 * by each show or the prefs file written back. Shows splits the output on every "scene: " marker,
 * so s[i] is the screen of the i-th show and anything printed before the first one is dropped.
 * Checks on saved values read the prefs file after the run, matching lines of the form int, tab,
 * key, tab, value.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace RyanaTests
{
    /// <summary>The menu and the whole game: options, world map, shop, letters, controller, standings, texts, intro, Google Play, traces and saved progress; each through the host as the program starts: intro, then the menu at 4 s.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Menu waits 4 s so the intro is over before the first click. Shop opens the shop and
        /// gives it 0.1 s. Both end in a newline so they can be joined in front of other commands.
        /// </summary>
        const string Menu = "wait 4\n", Shop = "click Canvas/Panel Buttons/Button Shop\nwait 0.1\n";
        /// <summary>
        /// Items ends with a space so that appending "Custom" or "Letters" yields "Panel Shop
        /// Custom" or "Panel Shop Letters".
        /// </summary>
        const string Worlds = "Canvas/PanelWorlds/", Items = "Canvas/Panel Shop/Panel Shop ";

        /// <summary>The screens printed by each `show`, in order.</summary>
        static string[] Shows(string output) => output.Split("scene: ").Skip(1).ToArray();

        /// <summary>
        /// Reads the prefs file after the game has written it back; tests search it for whole int
        /// lines.
        /// </summary>
        static string Saved(string prefs) => File.ReadAllText(prefs);

        [Fact]
        public void OptionsSaveTheTogglesShowTutorialCreditsAndHistoryPagesAndQuitEndsTheHost()
        {
            // All three settings start at 0, so toggling each once must leave 1 saved for every
            // key.
            string prefs = Host.Prefs("Music=0", "Sound=0", "Billing=0");
            // The two Next clicks move History from page 01 to page 03, which is why the third
            // screen holds page 03 and no longer page 01.
            string[] s = Shows(Host.Run(Menu + @"click Canvas/Panel Buttons/Button Options
toggle Canvas/Panel Options/Toggle Music
toggle Canvas/Panel Options/Toggle Sound
toggle Canvas/Panel Options/Toggle Billing
click Canvas/Panel Options/Button Tutorial
show
click Canvas/Panel Tutorial/Button BACK
click Canvas/Panel Options/Button BACK
click Canvas/Panel Buttons/Button Credits
show
click Canvas/Panel Credits/Button BACK
click Canvas/Panel Buttons/Button History
click Canvas/Panel History/Button Next
click Canvas/Panel History/Button Next
show
click Canvas/Panel History/Button BACK
click Canvas/Panel Buttons/Button Quit
click Canvas/Panel Quit/Button Yes
wait 1
show
", prefs));
            Assert.Equal(3, s.Length);  // the show after Yes never runs
            Assert.Contains("TutorialTextIzda: Hold W or the up arrow to fly up.", s[0]);
            Assert.Contains("TextCredits: RYANA", s[1]);
            Assert.Contains("HistoryPage03: One day the mail tubes went silent.", s[2]);
            Assert.DoesNotContain("HistoryPage01", s[2]);
            foreach (string key in new[] { "Music", "Sound", "Billing" }) Assert.Contains("int\t" + key + "\t1", Saved(prefs));
        }

        [Fact]
        public void WorldMapTellsTheStoryThenShowsLocksObjectiveProgressAndPlaysTheSelectedWorld()
        {
            // With no prefs file the story starts at its first line. After DlgContinueButton and 3
            // s the antagonist speaks and the protagonist's bubble text is gone.
            string[] story = Shows(Host.Run(Menu + "click Canvas/Panel Buttons/Button Play\nwait 2\nshow\nclick " + Worlds +
                "UIProtagonistGroup/DlgBubble/DlgContinueButton\nwait 3\nshow\n"));
            Assert.Contains("UIProtagonistGroup/DlgBubble/DlgText: Another sack of letters!", story[0]);
            Assert.Contains("UIAntagonistGroup/DlgBubble/DlgText: Not for long, little courier.", story[1]);
            Assert.DoesNotContain("UIProtagonistGroup/DlgBubble/DlgText", story[1]);

            // iDialogState=6 starts past the story. The Level...0 values feed World 1's
            // objectives, each printed as value/target: 1200/1000 distance, 3/5 letters, 5/5 punk
            // items.
            string prefs = Host.Prefs("iDialogState=6", "LevelDistanceTraveled0=1200", "LevelMessagesDelivered0=3", "LevelPunkItemsGot0=5");
            string[] s = Shows(Host.Run(Menu + "click Canvas/Panel Buttons/Button Play\nwait 3\nshow\nhover " + Worlds + "World 1/ButtonSelectWorld on\nwait 1\nshow\n" +
                "click " + Worlds + "World 1/ButtonSelectWorld\nclick " + Worlds + "ButtonPlay\nwait 2\nshow\n", prefs));
            // Screen 0 is the map as opened, screen 1 is after hovering World 1 for 1 s, and
            // screen 2 is after choosing World 1 and pressing ButtonPlay.
            Assert.Contains("button " + Worlds + "World 2/ButtonSelectWorld", s[0]);
            Assert.DoesNotContain("World 2/NubesLock", s[0]);
            Assert.Contains("image " + Worlds + "World 3/NubesLock", s[0]);
            Assert.DoesNotContain("World 3/ButtonSelectWorld", s[0]);
            Assert.Contains("RetosDistanciaIcon/Text: 1200/1000", s[1]);
            Assert.Contains("RetosMensajesIcon/Text: 3/5", s[1]);
            Assert.Contains("RetosPunkItemsIcon/Text: 5/5", s[1]);
            Assert.StartsWith("level 1 ", s[2]);
        }

        [Fact]
        public void ShopBuysWithCoinsOrPunkCoinsSelectsTheModelUnlocksPowerUpsAndRefusesLowLevelOrMoney()
        {
            // Prices follow from the asserts. Custom1 costs 300 coins (1000 to 700), Powerups1
            // costs 200 (700 to 500) and Powerups3 costs 5 punk coins (5 to 0). Level 3 is below
            // the level 5 Custom3 asks for.
            string prefs = Host.Prefs("iCurrentCoins=1000", "iCurrentCoinsPunk=5", "iPlayerXPLevel=3");
            // Custom1 is bought and then selected before the first show. Then the Powerups tab
            // opens, Powerups1 is bought and shown, and Powerups3 is bought and shown, giving
            // three screens.
            string[] s = Shows(Host.Run(Menu + Shop + "click " + Items + "Custom/Grid/Item Custom1/Button comprarCustom1\nclick " + Items +
                "Custom/Grid/Item Custom1/Button selectCustom1\nwait 0.1\nshow\nclick Canvas/Panel Shop/Tab Powerups\nwait 0.1\nclick " + Items +
                "Powerups/Grid/Item Powerups1/Button comprarPowerups1\nwait 0.1\nshow\nclick " + Items + "Powerups/Grid/Item Powerups3/Button comprarPowerups3\nshow\n", prefs));
            Assert.Contains("Panel Superior/Money: 700", s[0]);
            Assert.Contains("OwnedCustom1: Selected", s[0]);
            Assert.Contains("Item Custom3/Unlock at levelCustom3: Unlocks at level 5", s[0]);
            Assert.DoesNotContain("comprarCustom3", s[0]);
            Assert.Contains("Panel Superior/Money: 500", s[1]);
            Assert.Contains("OwnedPowerups1: Acquired", s[1]);
            // With 500 coins left, Powerups4 cannot be paid for, so its button reads Not enough
            // and is disabled.
            Assert.Contains("Button comprarPowerups4/Text: Not enough", s[1]);
            Assert.Contains("Button comprarPowerups4 (disabled)", s[1]);
            Assert.Contains("Panel Superior/MoneyPunk: 5\n", s[1]);
            Assert.Contains("Panel Superior/Money: 500\n", s[2]);  // a punk coin price leaves the coins label as it was
            Assert.Contains("Panel Superior/MoneyPunk: 0\n", s[2]);
            string saved = Saved(prefs);
            // A newline is appended to the file text so its last line also ends in one. Each
            // expected line must then match whole: "Powerup0\t1" cannot match a value such as 10.
            // Custom1 is stored as Model1 and Powerups1 as Powerup0.
            foreach (string line in new[] { "iCurrentCoins\t500", "Model1\t1", "PlayerModelSelected\t1", "Powerup0\t1", "iCurrentCoinsPunk\t0" })
                Assert.Contains("int\t" + line + "\n", saved + "\n");
        }

        [Fact]
        public void AnUnlockedLetterOpensItsTextAndLaterLettersStayLocked()
        {
            // At level 3 Letter 4 is already Read, while Letter 5 is Locked and has no select
            // button. Selecting Letter 2 and waiting 0.5 s opens the reading panel.
            string[] s = Shows(Host.Run(Menu + Shop + "click Canvas/Panel Shop/Tab Letters\nwait 0.1\nshow\nclick " + Items +
                "Letters/Letter 2/Button select\nwait 0.5\nshow\n", Host.Prefs("iPlayerXPLevel=3")));
            Assert.Contains("Letter 4/Owned: Read", s[0]);
            Assert.Contains("Letter 5/Owned: Locked", s[0]);
            Assert.DoesNotContain("Letter 5/Button select", s[0]);
            Assert.Contains("Panel Read Letters/Letter/Letter Text: Dear Mum,", s[1]);
        }

        [Fact]
        public void ControllerMovesTheSelectionPressesItWithAAndGoesBackWithB()
        {
            // Sound starts on. The stick held at 1 for 0.1 s moves the Options selection onto
            // Toggle Sound, A flips it off, and B goes back to the main buttons, so 0 is saved.
            string prefs = Host.Prefs("Sound=1");
            string[] s = Shows(Host.Run(Menu + "joystick on\nclick Canvas/Panel Buttons/Button Options\nwait 0.3\naxis x360 Vertical Axis 1\nwait 0.1\n" +
                "axis x360 Vertical Axis 0\nwait 0.3\nshow\ntap x360 Button A\nwait 0.3\nshow\ntap x360 Button B\nwait 0.3\nshow\n", prefs));
            Assert.Contains("toggle Canvas/Panel Options/Toggle Sound: on (selected)", s[0]);
            Assert.Contains("toggle Canvas/Panel Options/Toggle Sound: off (selected)", s[1]);
            Assert.Contains("panel Canvas/Panel Buttons", s[2]);
            Assert.DoesNotContain("Panel Options", s[2]);
            Assert.Contains("int\tSound\t0", Saved(prefs));
        }

        [Fact]
        public void ControllerBuysTheLastShopItemStaysPutWhenEveryButtonIsDisabledAndOpensALetter()
        {
            // One selection step: a short push of the stick, release, then 0.3 s before the next
            // command.
            const string Step = "axis x360 Vertical Axis 1\nwait 0.02\naxis x360 Vertical Axis 0\nwait 0.3\n";
            // Powerups3 costs 5 punk coins, as the shop test shows, so 10 is enough for the
            // controller purchase.
            string prefs = Host.Prefs("iPlayerXPLevel=3", "iCurrentCoinsPunk=10");
            // The stick held back for two steps (one each 0.2 s) to Tab Powerups, two steps past the disabled buttons to the last one, buy it, then a step with no button that can take it;
            // back to the tabs, one step to Letters, open the first letter, then B twice
            string[] s = Shows(Host.Run(Menu + "joystick on\n" + Shop + "wait 0.2\naxis x360 Vertical Axis -1\nwait 0.3\naxis x360 Vertical Axis 0\nwait 0.3\n" +
                "tap x360 Button A\nwait 0.3\n" + Step + Step + "tap x360 Button A\nwait 0.3\n" + Step + "show\ntap x360 Button B\nwait 0.3\n" + Step +
                "tap x360 Button A\nwait 0.3\ntap x360 Button A\nwait 0.3\nshow\ntap x360 Button B\nwait 0.3\ntap x360 Button B\nwait 0.3\nshow\n", prefs));
            // The bought button is disabled yet still selected. The extra step found no enabled
            // button to move to, so the selection stayed where it was.
            Assert.Contains("button " + Items + "Powerups/Grid/Item Powerups3/Button comprarPowerups3 (disabled) (selected)", s[0]);
            Assert.DoesNotContain("comprarPowerups4", s[0]);
            Assert.Contains("Panel Read Letters/Letter/Letter Text: Dear Mum,", s[1]);
            Assert.Contains("panel Canvas/Panel Buttons", s[2]);
            Assert.Contains("int\tPowerup3\t1", Saved(prefs));
        }

        [Fact]
        public void LeaderboardScreenShowsTheSavedScore()
        {
            // Score_00 and Score_01 fill rows 0 and 1. Each score is printed zero-padded to 12
            // digits after one token that \S* allows to be anything without spaces.
            string[] s = Shows(Host.Run(Menu + Shop + "click Canvas/Panel Shop/Tab Profile\nwait 0.1\nshow\n", Host.Prefs("Score_00=5400", "Score_01=1200")));
            Assert.Matches(@"Panel Standings/Score \(0\): \S* 000000005400", s[0]);
            Assert.Matches(@"Panel Standings/Score \(1\): \S* 000000001200", s[0]);
        }

        [Fact]
        public void MenuAndShopTextsFollowTheSystemLanguage()
        {
            // The same script runs twice with no prefs file and only LANG changed, so any
            // difference comes from the language.
            const string commands = Menu + "click Canvas/Panel Buttons/Button Options\nshow\nclick Canvas/Panel Options/Button BACK\n" + Shop + "show\n";
            string es = Host.Run(commands, null, new Dictionary<string, string> { ["LANG"] = "es_ES.UTF-8" });
            string en = Host.Run(commands, null, new Dictionary<string, string> { ["LANG"] = "en_US.UTF-8" });
            Assert.Contains("Toggle Music/Label: Música", es);
            Assert.Contains("Tab Customize/Text: Trajes", es);
            // The trailing newline makes the label exactly Music rather than a longer text that
            // starts with it.
            Assert.Contains("Toggle Music/Label: Music\n", en);
            Assert.Contains("Tab Customize/Text: Outfits", en);
        }

        [Fact]
        public void IntroShowsTheLogosThenTheMenu()
        {
            // At 1 s the intro shows the company logo, at 2.5 s the game logo, and at 4 s the
            // menu, which is why Menu waits 4 s.
            string[] s = Shows(Host.Run("wait 1\nshow\nwait 1.5\nshow\nwait 1.5\nshow\n"));
            Assert.StartsWith("intro ", s[0]);
            Assert.Contains("image Canvas/InitialLogo: LogoCompany", s[0]);
            Assert.Contains("image Canvas/SecondLogo: LogoRyana", s[1]);
            Assert.StartsWith("menu ", s[2]);
            Assert.Contains("button Canvas/Panel Buttons/Button Play", s[2]);
        }

        [Fact]
        public void GooglePlayLogsInAndShowsAchievementsAndLeaderboards()
        {
            // Login, achievements and leaderboards are clicked back to back. The traces must carry
            // the authentication line, and the game output the two social UI lines.
            string traces = Host.WithViewer(Menu + "click Canvas/Panel Buttons/Button Google Login\nclick Canvas/Panel Buttons/Button Achievements\n" +
                "click Canvas/Panel Buttons/Button Leaderboards\nwait 0.5\n", null, "#:User Authenticated", out string output);
            Assert.Contains("GooglePlayMngr | #:User Authenticated", traces);
            Assert.Contains("[social] achievements UI shown", output);
            Assert.Contains("[social] leaderboard UI shown", output);
        }

        [Fact]
        public void TracesReachTheXTraceViewer()
        {
            // The coin count lies between 10000 and 89999 and depends on the process id. For
            // example, id 123456 gives 10000 + 43456 = 53456, so this run's trace line differs
            // from those of other runs.
            int coins = 10000 + System.Environment.ProcessId % 80000;
            string mine = "GameMngr | currentCoins =" + coins + " ";  // this run's own line (other programs may trace to the viewer too)
            string traces = Host.WithViewer(Menu, Host.Prefs("iCurrentCoins=" + coins), mine, out _);
            Assert.Contains("GameMngr | #>InitializeTPGameManager", traces);
            Assert.Contains(mine, traces);

            // A viewer that hangs up: the game goes on to the end of its commands, its later lines dropped
            TcpListener viewer = new TcpListener(IPAddress.Parse(Host.ViewerAddress), 27027);
            // The listener takes one connection on port 27027 and closes it at once. hangUp
            // finishes only after a connection has been accepted and closed.
            viewer.Start();
            Task hangUp = viewer.AcceptSocketAsync().ContinueWith(t => t.Result.Close());
            string output = Host.Run(Menu + "click Canvas/Panel Buttons/Button Options\nwait 1\nclick Canvas/Panel Options/Button BACK\nwait 1\nshow\n");
            viewer.Stop();
            // The game must have connected, its output must hold no "! " text, and the main menu
            // must still be drawn after all its commands.
            Assert.True(hangUp.IsCompletedSuccessfully);
            Assert.DoesNotContain("! ", output);
            Assert.Contains("button Canvas/Panel Buttons/Button Play", output);
        }

        [Fact]
        public void ProgressSurvivesARestart()
        {
            // Both runs share one prefs file. The first buys Custom1 for 300 coins, and the
            // second, a fresh start, must read 700 and Acquired back, not Selected, since nothing
            // was selected.
            string prefs = Host.Prefs("iCurrentCoins=1000");
            Host.Run(Menu + Shop + "click " + Items + "Custom/Grid/Item Custom1/Button comprarCustom1\nwait 0.1\n", prefs);
            string s = Shows(Host.Run(Menu + Shop + "show\n", prefs))[0];
            Assert.Contains("Panel Superior/Money: 700", s);
            Assert.Contains("OwnedCustom1: Acquired", s);
        }
    }
}
