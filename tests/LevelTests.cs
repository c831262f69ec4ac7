/*
 * Plays the game through the host process and checks what the player sees. Level.Play writes a
 * prefs file, prefixes the menu clicks that start World 1, and runs the host with the commands. It
 * then reads back the prefs the host saved, deletes the file and hands the output to Screen.Parse.
 * That parse turns each "show" block into a Screen with scene, time, texts, images, bars, panels,
 * buttons and world objects. Each test then asserts on that list of screens or on the saved prefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace RyanaTests
{
    /// <summary>One `show` of the host: scene, time, texts, bars, panels, images and the world objects in view (relative to the player).</summary>
    public sealed class Screen
    {
        public string Scene;
        /// <summary>
        /// X and Y stay NaN unless the block has a "player at" line.
        /// </summary>
        public float Time, X = float.NaN, Y = float.NaN;
        public bool Paused;
        /// <summary>
        /// Keys are full element paths such as "Canvas/Panel Game Over/Panel/Distance"; Text and
        /// Image look them up by suffix.
        /// </summary>
        public readonly Dictionary<string, string> Texts = new Dictionary<string, string>(), Images = new Dictionary<string, string>();
        public readonly Dictionary<string, float> Bars = new Dictionary<string, float>();
        public readonly HashSet<string> Panels = new HashSet<string>(), Buttons = new HashSet<string>();
        /// <summary>
        /// World positions are relative to the player, so X &gt; 0 means ahead of the player.
        /// </summary>
        public readonly List<(string Tag, string Name, float X, float Y)> World = new List<(string, string, float, float)>();

        public override string ToString() => Scene + " at " + Time.ToString(CultureInfo.InvariantCulture) + "s";

        /// <summary>
        /// The name group is greedy and may hold spaces: "world Enemy Eye (Clone) at 3.5, -1" gives
        /// tag "Enemy", name "Eye (Clone)", X 3.5 and Y -1.
        /// </summary>
        static readonly Regex WorldLine = new Regex(@"^world (\S+) (.+) at (\S+), (\S+)$");
        /// <summary>
        /// Invariant culture keeps "0.25" parsing the same on any machine locale.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        /// <summary>
        /// Takes the first entry whose key equals the name or ends with "/" plus the name, and null
        /// when none does, so "Distance" matches "Canvas/Panel Game Over/Panel/Distance".
        /// </summary>
        static string ByName(Dictionary<string, string> d, string name) => d.Where(kv => kv.Key == name || kv.Key.EndsWith("/" + name)).Select(kv => kv.Value).FirstOrDefault();

        /// <summary>The text of the element whose path ends with <paramref name="name"/>, or null when it is not shown.</summary>
        public string Text(string name) => ByName(Texts, name);
        /// <summary>
        /// int.Parse throws when the text is not shown, so a missing element fails the test at
        /// once.
        /// </summary>
        public int Number(string name) => int.Parse(Text(name));
        public string Image(string name) => ByName(Images, name);
        /// <summary>An image's alpha ("sprite alpha 0.45"; 1 when opaque).</summary>
        public float Alpha(string name) { string[] s = Image(name).Split(" alpha "); return s.Length > 1 ? F(s[1]) : 1; }
        /// <summary>
        /// Unlike Text, this needs a "/" before the name and throws through First when no bar
        /// matches.
        /// </summary>
        public float Bar(string name) => Bars.First(kv => kv.Key.EndsWith("/" + name)).Value;
        /// <summary>
        /// Counts the shown icon images, so three carried letters read as 3.
        /// </summary>
        public int MessageIcons => Images.Keys.Count(k => k.Contains("UIMessages/MessageIcon"));
        public IEnumerable<(string Tag, string Name, float X, float Y)> Tagged(string tag) => World.Where(w => w.Tag == tag);

        public static List<Screen> Parse(string output)
        {
            List<Screen> screens = new List<Screen>();
            foreach (string line in output.Split('\n').Select(l => l.TrimEnd('\r')))
            {
                // A header such as "scene: level 1  time: 10.5 (paused)" starts a new Screen with
                // Scene "level 1", Time 10.5 and Paused true; the two spaces before "time:"
                // separate the fields.
                if (line.StartsWith("scene: "))
                {
                    string[] p = line.Substring(7).Split("  time: ");
                    screens.Add(new Screen { Scene = p[0], Time = F(p[1].Split(' ')[0]), Paused = p[1].EndsWith("(paused)") });
                    continue;
                }
                // Lines before the first header, such as output from before any show, belong to no
                // screen and are skipped.
                if (screens.Count == 0) continue;
                Screen s = screens[^1];
                // The key ends at the first ": ", so a value may contain ": " but a key may not.
                int colon = line.IndexOf(": ");
                // A repeated key within one block overwrites the earlier value; panels and buttons
                // are sets, so repeats collapse.
                if (line.StartsWith("text ")) s.Texts[line.Substring(5, colon - 5)] = line.Substring(colon + 2);
                else if (line.StartsWith("image ")) s.Images[line.Substring(6, colon - 6)] = line.Substring(colon + 2);
                else if (line.StartsWith("bar ")) s.Bars[line.Substring(4, colon - 4)] = F(line.Substring(colon + 2));
                else if (line.StartsWith("panel ")) s.Panels.Add(line.Substring(6));
                else if (line.StartsWith("button ")) s.Buttons.Add(line.Substring(7));
                else if (line.StartsWith("player at ")) { string[] xy = line.Substring(10).Split(", "); s.X = F(xy[0]); s.Y = F(xy[1]); }
                else if (WorldLine.Match(line) is { Success: true } m) s.World.Add((m.Groups[1].Value, m.Groups[2].Value, F(m.Groups[3].Value), F(m.Groups[4].Value)));
            }
            return screens;
        }
    }

    /// <summary>A level played through the host as the program starts: intro, menu, World 1, Play (the level loads at about 7 s and the game starts at about 10.5 s).</summary>
    public static class Level
    {
        /// <summary>
        /// Waits out the intro, then clicks Play, World 1 and the worlds panel's Play button, so
        /// the test's commands start after this.
        /// </summary>
        const string Prelude = "wait 6\nclick Canvas/Panel Buttons/Button Play\nclick Canvas/PanelWorlds/World 1/ButtonSelectWorld\nclick Canvas/PanelWorlds/ButtonPlay\n";
        /// <summary>Saved prefs of a player past the story and the tutorial, with sound and music on.</summary>
        public static readonly string[] Player = { "iDialogState=6", "Sound=1", "Music=1", "TutorialState=2" };

        /// <summary>
        /// The extra prefs are written after the default player's prefs in the same file.
        /// </summary>
        public static List<Screen> Play(string commands, params string[] prefs) => Play(commands, out _, Player.Concat(prefs).ToArray());

        /// <summary>Plays with exactly these saved prefs; <paramref name="saved"/> is the prefs file that the host wrote at the end.</summary>
        public static List<Screen> Play(string commands, out Dictionary<string, string> saved, string[] prefs)
        {
            string file = Host.Prefs(prefs);
            // Host.Run waits for the host to exit, so the prefs file read below already holds what
            // the host saved.
            string output = Host.Run(Prelude + commands, file);
            // The host prints a line starting with "! " for a command it could not carry out.
            Assert.DoesNotContain(output.Split('\n'), l => l.StartsWith("! "));  // every typed command worked
            // Only "int\tname\tvalue" lines with three fields are kept, mapped from name to value;
            // ToDictionary throws if a name appears twice.
            saved = File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 3).ToDictionary(p => p[1], p => p[2]);
            File.Delete(file);
            return Screen.Parse(output);
        }

        /// <summary>Commands that show the screen every <paramref name="step"/> seconds for <paramref name="seconds"/> seconds after Play, typing each event's command at its time.</summary>
        public static string Every(double step, double seconds, params (double At, string Command)[] events)
        {
            StringBuilder sb = new StringBuilder();
            // The epsilon stops floating-point error from adding a step: Every(.25, 69) runs i
            // from 0 to 275, which is 276 shows.
            for (int i = 0; i * step < seconds - 1e-9; i++)
            {
                // An event is typed just before step i's wait when its time equals i * step within
                // 1e-6. For example, (24.25, "press W") is typed at i = 97 and first shows at 24.5
                // s. A time that is not a multiple of step is never typed.
                foreach (var e in events.Where(e => Math.Abs(e.At - i * step) < 1e-6)) sb.AppendLine(e.Command);
                // Invariant formatting writes "wait 0.25" rather than a locale's "0,25".
                sb.Append(FormattableString.Invariant($"wait {step}\nshow\n"));
            }
            return sb.ToString();
        }
    }

    /// <summary>The level played: start, riding, flying, coins, letters, power-ups, shots, hazards, turbo, pause, tutorial, objectives and game over; one host run each (seed 7), asserting what the player sees or what is saved.</summary>
    public class LevelTests
    {
        [Fact]
        public void StartCountsDownThenShowsTheLevelNameAndTheHudHoldsTheObjectives()
        {
            // The shows come 1.5, 2.5, 3.5, 4.5 and 5.5 s after Play; the first three fall within
            // the countdown.
            List<Screen> s = Level.Play("wait 1.5\nshow\nwait 1\nshow\nwait 1\nshow\nwait 1\nshow\nwait 1\nshow\n");
            Assert.All(s, x => Assert.Equal("level 1", x.Scene));
            Assert.All(s.Take(3), x => Assert.Contains("Canvas/Panel Countdown", x.Panels));
            Assert.DoesNotContain("Canvas/Panel Countdown", s[4].Panels);  // a second after the start
            Assert.Null(s[0].Text("LevelNameRibbon/LevelNameText"));
            Assert.Equal("The Docks", s[3].Text("LevelNameRibbon/LevelNameText"));
            Assert.Equal(("1000", "0/5", "0", "0", "0"), (s[0].Text("RunDistanceObjective"), s[0].Text("MessagesDeliveredNumber"), s[0].Text("CoinsText"), s[0].Text("XPNumber"), s[0].Text("RunDistance")));
            Assert.Equal(1, s[0].Bar("LifeBar"));
            // The player sits exactly at the origin until the countdown ends.
            Assert.Equal((0, 0), (s[2].X, s[2].Y));  // still during the countdown
            Assert.True(s[3].X > 0);                 // riding once the game has started
        }

        [Fact]
        public void RidingAddsDistanceSpawnsModulesAndTheDeathRayFollows()
        {
            List<Screen> s = Level.Play("wait 4.5\nshow\nwait 0.5\nshow\nwait 7\nshow\nwait 15\nshow\n");
            int[] meters = s.Select(x => x.Number("RunDistance")).ToArray();
            // Equal to its sorted, duplicate-free copy only if the distance strictly grows at
            // every show.
            Assert.Equal(meters.OrderBy(m => m).Distinct(), meters);
            Assert.True(meters[3] > 100, "distance " + meters[3]);
            // Adding the player's X to the ray's relative X gives the ray's position in the world.
            float[] ray = s.Take(2).Select(x => x.X + x.Tagged("DeathRay").Single().X).ToArray();  // world x of the ray
            Assert.True(ray[1] > ray[0] + 1, "the death ray stays at " + ray[0]);
            string[] modules = s.SelectMany(x => x.Tagged("HazardModule")).Select(w => w.Name).Distinct().ToArray();
            Assert.True(modules.Length >= 2 && modules.All(m => m.EndsWith("(Clone)")), string.Join(", ", modules));
            Assert.Contains(s.SelectMany(x => x.Tagged("Skyline")), w => w.Name.StartsWith("Generated Skyline"));
        }

        [Fact]
        public void FlyingRisesWhileHeldStopsAtTheTopLimitAndFallsBackToTheStreet()
        {
            // Eight shows 0.25 s apart while W is held, then eight more after it is released.
            List<Screen> s = Level.Play("wait 6\nshow\npress W\n" + string.Concat(Enumerable.Repeat("wait 0.25\nshow\n", 8))
                + "release W\n" + string.Concat(Enumerable.Repeat("wait 0.25\nshow\n", 8)));
            // The first eight shows after the press are "up", and the eight after the release are
            // "down".
            float[] up = s.Skip(1).Take(8).Select(x => x.Y).ToArray(), down = s.Skip(9).Select(x => x.Y).ToArray();
            // On the street the player is at Y -3; the flying limit checked below is 3.
            Assert.Equal(-3, s[0].Y);
            // Sorting leaves the heights unchanged, so they never drop while W is held.
            Assert.Equal(up.OrderBy(y => y), up);
            Assert.True(up[0] > -3);
            Assert.Equal(3, up.Max());
            Assert.True(down.Max() <= 3 && down[0] < 3);
            Assert.Equal(-3, down[^1]);
        }

        [Fact]
        public void CoinsAndPunkCoinsCountFlyToTheHudAndChargeTheTurbo()
        {
            // Shows at 12, 19 and 20 s. It then pauses, exits to the menu, opens the shop's
            // Profile tab and shows it.
            List<Screen> s = Level.Play("wait 12\nshow\nwait 7\nshow\nwait 1\nshow\ntap Escape\nclick Canvas/Panel Pause/Panel/Button EXIT\nwait 4\n" +
                "click Canvas/Panel Buttons/Button Shop\nwait 0.1\nclick Canvas/Panel Shop/Tab Profile\nwait 0.1\nshow\n");
            Assert.Contains(s[0].World, w => w.Name == "MonedaUIFX(Clone)");
            Assert.True(s[1].Number("CoinsText") > s[0].Number("CoinsText") && s[0].Number("CoinsText") > 0);
            Assert.Equal(("0", "1"), (s[1].Text("CoinsPunkText"), s[2].Text("CoinsPunkText")));
            Assert.Contains(s[2].World, w => w.Name == "MonedaPunkUIFX(Clone)");
            Assert.Equal(s[1].Number("CoinsText"), s[2].Number("CoinsText"));
            // The turbo image brightens with the coins (20 to fill it); a punk coin counts 5
            Assert.Equal(s[1].Number("CoinsText") / 20f, s[1].Alpha("TurboImage"), 2);
            // A punk coin's 5 adds 5 / 20 = 0.25 to the alpha.
            Assert.Equal(s[1].Alpha("TurboImage") + .25f, s[2].Alpha("TurboImage"), 2);
            Assert.StartsWith("turboOff", s[2].Image("TurboImage"));
            // The profile adds up the coins gained
            Assert.Equal((s[2].Text("CoinsText"), "1"), (s[3].Text("Total Money"), s[3].Text("Total Money Punk")));
        }

        [Fact]
        public void LettersAreCarriedWithHudIconsAndDeliveredToAMailboxForXp()
        {
            // Shows at 11, 15 and 20 s; the icon count drops from 2 to 1 as the delivered count
            // goes from 0/5 to 1/5.
            List<Screen> s = Level.Play("wait 11\nshow\nwait 4\nshow\nwait 5\nshow\n");
            Assert.Contains(s[0].World, w => w.Name == "MessageUIFX(Clone)");
            Assert.Equal(new[] { 1, 2, 1 }, s.Select(x => x.MessageIcons));
            Assert.Equal(new[] { "0/5", "0/5", "1/5" }, s.Select(x => x.Text("MessagesDeliveredNumber")));
            // Nothing has been delivered yet at the second show, so the XP bar is still empty.
            Assert.Equal(0, s[1].Bar("XPBar"));
            Assert.True(s[2].Bar("XPBar") > 0);
            Assert.Equal("0", s[2].Text("XPNumber"));
        }

        [Fact]
        public void UnlockedPowerUpsReplaceThePlaceholdersAndShowTheirHudIconWhileActive()
        {
            // Powerup0 to Powerup4 unlock five power-ups. It shows at 36 and 38 s, fires once, and
            // shows 0.2 s and then 10 s later.
            List<Screen> s = Level.Play("wait 36\nshow\nwait 2\nshow\ntap Space\nwait 0.2\nshow\nwait 10\nshow\n",
                "Powerup0=1", "Powerup1=1", "Powerup2=1", "Powerup3=1", "Powerup4=1");
            Assert.Contains(s[0].World, w => w.Tag == "PowerUp" && w.Name == "PowerUp_Missile" && w.X > 0);
            Assert.Contains("Canvas/Panel Interface/UIPowerUps/UIIconPowerUpMissile", s[1].Panels);
            Assert.Equal("IconMissile", s[1].Image("UIIconPowerUpMissile"));
            // The Space tap comes after the missile power-up has been picked up.
            Assert.Contains(s[2].World, w => w.Name == "Missile(Clone)");      // shots are missiles while it lasts
            Assert.DoesNotContain(s[3].Panels, p => p.EndsWith("UIIconPowerUpMissile"));
            Assert.DoesNotContain(s.SelectMany(x => x.World), w => w.Name == "Powerup");  // no placeholder left in view
        }

        [Fact]
        public void ShotsKillTheHazardsAheadAndExpire()
        {
            // W is held from 4 s on. Thirty shots follow, each with a show 0.3 s later. After a 2
            // s pause, two clicks on the Shoot button come within one 0.1 s wait.
            List<Screen> s = Level.Play("wait 4\npress W\nwait 5\n" + string.Concat(Enumerable.Repeat("tap Space\nwait 0.3\nshow\n", 30)) + "wait 2\nshow\n" +
                "click Canvas/Panel Interface/Button Shoot\nclick Canvas/Panel Interface/Button Shoot\nwait 0.1\nshow\n");
            Assert.Contains(s, x => x.Tagged("Bullet").Any());
            Assert.All(s, x => Assert.Equal(1, x.Bar("LifeBar")));  // flying the hazards' lane, never hit
            // Counts as in the player's lane when its relative Y is within 1.
            bool Hazard((string Tag, string, float, float Y) w) => (w.Tag == "Enemy" || w.Tag == "Gear" || w.Tag == "Wall") && Math.Abs(w.Y) < 1;
            // For each pair of consecutive shows, counts the in-lane hazards more than 2.5 ahead
            // in the first show whose name is no longer an in-lane hazard ahead in the next.
            int killed = s.Zip(s.Skip(1), (a, b) => a.World.Where(Hazard).Count(h => h.X > 2.5f && !b.World.Any(k => k.Name == h.Name && Hazard(k) && k.X > 0))).Sum();
            Assert.True(killed >= 2, "hazards that vanished ahead of the player: " + killed);
            // Two seconds after the last tap, every bullet has gone.
            Assert.Empty(s[^2].Tagged("Bullet"));
            Assert.Single(s[^1].Tagged("Bullet"));  // the on-screen button fires once within the fire rate
        }

        [Fact]
        public void HazardsHurtOnCollisionAndShootersFire()
        {
            // Shows at 19 s, then 2 s and 5 s after W is pressed, with W still held.
            List<Screen> s = Level.Play("wait 19\nshow\npress W\nwait 2\nshow\nwait 3\nshow\n");
            Assert.Contains(s[0].World, w => w.Tag == "EnemyBullet" && w.Name == "EyeBullet(Clone)");
            Assert.Equal(1, s[0].Bar("LifeBar"));
            Assert.True(s[1].Bar("LifeBar") < 1 && s[2].Bar("LifeBar") < s[1].Bar("LifeBar"), s[1].Bar("LifeBar") + " then " + s[2].Bar("LifeBar"));
        }

        [Fact]
        public void ReadyTurboFiresOnVAndRidesFasterUntilItRunsOut()
        {
            // Shows at 27.5 and 30 s. After V, the Shoot click and 0.1 s it shows at 30.6 s, then
            // at 32.5 and 35.5 s.
            List<Screen> s = Level.Play("wait 27.5\nshow\nwait 2.5\nshow\ntap V\nwait 0.5\nclick Canvas/Panel Interface/Button Shoot\nwait 0.1\nshow\nwait 1.9\nshow\nwait 3\nshow\n");
            Assert.Equal(new[] { "turboReady", "turboReady", "turboOn", "turboOn" }, s.Take(4).Select(x => x.Image("TurboImage")));
            Assert.Equal("turboOff alpha 0.2", s[4].Image("TurboImage"));
            Assert.Empty(s[2].Tagged("Bullet"));  // no shots during the turbo, not even from the on-screen button
            // Both spans are 2.5 s: 27.5 to 30 s before the turbo, and 30 to 32.5 s with it.
            int before = s[1].Number("RunDistance") - s[0].Number("RunDistance"), during = s[3].Number("RunDistance") - s[1].Number("RunDistance");
            Assert.True(during > 1.4 * before, before + " m then " + during + " m in 2.5 s");
        }

        [Fact]
        public void PauseStopsTheGameUntilContinueFromTheKeyTheHudButtonOrEscape()
        {
            // Pauses three ways (H, the HUD Pause button, then Escape on the third screen); the
            // first two are resumed with CONTINUE and Escape, and each step is followed by a 1 s
            // wait and a show.
            List<Screen> s = Level.Play("wait 6\nshow\ntap H\nwait 1\nshow\nclick Canvas/Panel Pause/Panel/Button CONTINUE\nwait 1\nshow\n" +
                "click Canvas/Panel Interface/Button Pause\nwait 1\nshow\ntap Escape\nwait 1\nshow\n");
            foreach (int i in new[] { 1, 3 })
            {
                Assert.True(s[i].Paused);
                Assert.Contains("Canvas/Panel Pause", s[i].Panels);
                Assert.True(s[i].X - s[i - 1].X < .5f, "moved while paused");  // one frame runs with the key
            }
            Assert.Equal(("Continue", "Exit"), (s[1].Text("Button CONTINUE/Text"), s[1].Text("Button EXIT/Text")));
            foreach (int i in new[] { 2, 4 })
            {
                Assert.False(s[i].Paused);
                Assert.DoesNotContain("Canvas/Panel Pause", s[i].Panels);
                // A second of riding after resuming covers more than 3 units.
                Assert.True(s[i].X > s[i - 1].X + 3);
            }
        }

        [Fact]
        public void FirstLevelShowsTheTwoTutorialPanelsPausedAndRemembersThem()
        {
            // Uses the exact-prefs overload without TutorialState, so the tutorial panels appear.
            List<Screen> s = Level.Play("wait 6.5\nshow\nwait 1\nshow\ntap Space\nwait 2\nshow\nclick Canvas/PanelTutorialNew1/Button Continue\nwait 1\nshow\n",
                out Dictionary<string, string> saved, new[] { "iDialogState=6", "Sound=1", "Music=1" });
            Assert.True(s[0].Paused && s[1].Paused && s[2].Paused);
            // Equal times across a second of waiting show that the game clock stood still.
            Assert.Equal(s[0].Time, s[1].Time);
            Assert.Contains("Canvas/PanelTutorialNew0", s[1].Panels);
            Assert.StartsWith("Touch and hold to fly up.", s[0].Text("PanelTutorialNew0/TutorialText1"));
            Assert.Contains("Canvas/PanelTutorialNew1", s[2].Panels);
            Assert.DoesNotContain("Canvas/PanelTutorialNew0", s[2].Panels);
            Assert.StartsWith("Grab the letters", s[2].Text("PanelTutorialNew1/TutorialText1"));
            Assert.False(s[3].Paused);
            Assert.DoesNotContain(s[3].Panels, p => p.Contains("Tutorial"));
            Assert.Equal("2", saved["TutorialState"]);
        }

        [Fact]
        public void SteampunkItemsCompleteTheLevelWithBannerAndDialogThenTheNextWorldIsOpen()
        {
            // The saved distance of 1000 and 5 letters for level 0 meet both objectives from the
            // start, so the run opens in steampunk items mode.
            List<Screen> s = Level.Play("wait 15\nshow\nwait 22\nshow\ntap Space\nwait 3\nshow\ntap Space\nwait 3\nshow\ntap Space\nwait 4\nshow\n",
                "LevelDistanceTraveled0=1000", "LevelMessagesDelivered0=5");
            // Distance and letters done: the steampunk items mode
            Assert.Equal("1/5", s[0].Text("PunkItemsNumber"));
            Assert.Contains(s[0].World, w => w.Tag == "SteamPunkItem");
            // Fifth item: banner, then Baron and Ryana take turns until the dialog ends
            Assert.True(s[1].Paused);
            Assert.Equal("5 steampunk items collected!", s[1].Text("ObjectiveText"));
            Assert.Equal("RetosTrofeosIcon", s[1].Image("ObjectiveIcon"));
            // The speaker is the second path segment of the key ending in "DlgBubble/DlgText", for
            // example "UIAntagonistGroup".
            string[] speakers = s.Skip(1).Take(3).Select(x => x.Texts.Keys.Single(k => k.EndsWith("DlgBubble/DlgText")).Split('/')[1]).ToArray();
            Assert.Equal(new[] { "UIAntagonistGroup", "UIProtagonistGroup", "UIAntagonistGroup" }, speakers);
            Assert.NotEqual(s[1].Text("DlgText"), s[3].Text("DlgText"));
            Assert.Equal("menu", s[4].Scene);
            Assert.Contains("Canvas/PanelWorlds/World 2/ButtonSelectWorld", s[4].Buttons);
            // World 2 has lost its lock image while World 3 still has one.
            Assert.Null(s[4].Image("World 2/NubesLock"));
            Assert.NotNull(s[4].Image("World 3/NubesLock"));
        }

        [Fact]
        public void GameOverShowsTheTotalsRetryRestartsShopLeavesAndTheRecordsAreSaved()
        {
            // Holding W for 16 s flies into the hazards until game over. RETRY starts a new run,
            // held for 19 s until game over again. SHOP then goes back to the menu.
            List<Screen> s = Level.Play("wait 5\npress W\nwait 16\nrelease W\nshow\nclick Canvas/Panel Game Over/Panel/Button RETRY\nwait 2\nshow\n" +
                "press W\nwait 19\nrelease W\nshow\nclick Canvas/Panel Game Over/Panel/Button SHOP\nwait 4\nshow\n", out Dictionary<string, string> saved, Level.Player);
            foreach (Screen over in new[] { s[0], s[2] })
            {
                Assert.True(over.Paused);
                Assert.Contains("Canvas/Panel Game Over", over.Panels);
                Assert.Equal(0, over.Bar("LifeBar"));
                Assert.Equal(over.Text("RunDistance"), over.Text("Panel Game Over/Panel/Distance"));
                // Flying in the hazards' lane collected no letters or coins in either run.
                Assert.Equal(("0", "0", "0"), (over.Text("TotalMensajesNumber"), over.Text("PlayerCoinsNumber"), over.Text("PlayerCoinsPunkNumber")));
            }
            Assert.Equal(("level 1", "0"), (s[1].Scene, s[1].Text("RunDistance")));
            Assert.Contains("Canvas/Panel Countdown", s[1].Panels);
            Assert.DoesNotContain("Canvas/Panel Game Over", s[1].Panels);
            Assert.Equal("menu", s[3].Scene);
            Assert.Contains("Canvas/Panel Shop", s[3].Panels);
            int[] runs = { s[0].Number("Distance"), s[2].Number("Distance") };
            // The default player's prefs start with no games played, so two runs save "2" and the
            // longer distance.
            Assert.Equal(("2", runs.Max().ToString()), (saved["totalGamesPlayed"], saved["bestDistance"]));
            // The two runs are saved as the top two scores, the longer first.
            Assert.Equal((runs.Max().ToString(), runs.Min().ToString()), (saved["Score_00"], saved["Score_01"]));
        }
    }
}
