using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RyanaTests
{
    /// <summary>The level's rules (GameController letters and XP, LeaderboardsController, PowerUpsManager), each on a host run whose path is repeatable with seed 7.</summary>
    public class LevelRuleTests
    {
        /// <summary>A street ride of 69 s, shown every 0.25 s, with two hops up that change the modules to come:
        /// three letters, a fourth one taken while carrying three, mailboxes passed with and without letters, four deliveries.</summary>
        static readonly Lazy<List<Screen>> Letters = new Lazy<List<Screen>>(() =>
            Level.Play(Level.Every(.25, 69, (24.25, "press W"), (25.75, "release W"), (34.75, "press W"), (36.25, "release W")))
                .Where(x => x.Scene == "level 1").ToList());

        /// <summary>
        /// X is relative to the player, so a letter that was passed would still show at a small
        /// negative X one screen later; only one taken is gone from -2 onward.
        /// </summary>
        static bool Taken(Screen before, Screen after) =>  // a letter just ahead is gone, not left behind
            before.World.Any(w => w.Tag == "Message" && w.X > 0 && w.X < 3) && !after.World.Any(w => w.Tag == "Message" && w.X > -2);

        [Fact]
        public void ALetterTakenWhileCarryingThreeIsNotCarried()
        {
            List<Screen> s = Letters.Value;
            // The first screen carrying three letters; index 0 would leave no screen before it to
            // compare.
            int three = s.FindIndex(x => x.MessageIcons == 3);
            Assert.True(three > 0, "never carried three letters");
            // The search starts at three and FindIndex gives -1 when no later count differs, which
            // the next assert rejects.
            int delivered = s.FindIndex(three, x => x.Text("MessagesDeliveredNumber") != s[three].Text("MessagesDeliveredNumber"));
            Assert.True(delivered > three, "no delivery after carrying three");
            // i runs from three to delivered - 1, so s[i + 1] reaches s[delivered] and never past
            // it.
            Assert.Contains(Enumerable.Range(three, delivered - three), i => Taken(s[i], s[i + 1]));
            // Compared against 2 because a fourth letter taken from `three` onward would have made
            // it 3.
            Assert.Equal(2, s[delivered].MessageIcons);  // 3 carried (not 4), one delivered
        }

        [Fact]
        public void AMailboxPassedWithoutLettersDeliversNothing()
        {
            List<Screen> s = Letters.Value;
            // Mailboxes passed with no letter carried, once the XP bar has settled (1 s before): nothing changes for the next second
            int[] passes = Enumerable.Range(4, s.Count - 9).Where(i => s[i].MessageIcons == 0 && s[i + 1].MessageIcons == 0 && s[i - 4].Bar("XPBar") == s[i].Bar("XPBar")
                && s[i].Tagged("Delivery").Any(w => w.X > 0 && w.X < 2) && s[i + 1].Tagged("Delivery").Any(w => w.X < 0)).ToArray();
            Assert.NotEmpty(passes);
            Assert.All(passes, i => Assert.Equal((s[i].Text("MessagesDeliveredNumber"), s[i].Bar("XPBar")), (s[i + 4].Text("MessagesDeliveredNumber"), s[i + 4].Bar("XPBar"))));
        }

        [Fact]
        public void EachLetterGivesAQuarterOfTheXpBarAtLevelZeroAndTheFourthLevelsUp()
        {
            List<Screen> s = Letters.Value;
            int up = s.FindIndex(x => x.Text("XPNumber") == "1");
            Assert.True(up > 0, "no level up");
            // Four letters at .25 each fill the bar: .75 just before, then the fourth delivery
            // shows 4/5 with the bar back at 0.
            Assert.Equal(("0", .75f, "4/5", 0f), (s[up - 1].Text("XPNumber"), s[up - 1].Bar("XPBar"), s[up].Text("MessagesDeliveredNumber"), s[up].Bar("XPBar")));
            // The superset comes first, so every bar value before the level up must be one of the
            // quarter steps.
            Assert.Subset(s.Take(up).Select(x => x.Bar("XPBar")).ToHashSet(), new HashSet<float> { 0, .25f, .5f, .75f });
        }

        [Fact]
        public void PastLevelFiftyALetterGivesLessXp()
        {
            // One show 22 s after Play, long enough for one delivery at level 51.
            Screen s = Level.Play("wait 22\nshow\n", "iPlayerXPLevel=51").Single();
            Assert.Equal(("51", "1/5"), (s.Text("XPNumber"), s.Text("MessagesDeliveredNumber")));
            Assert.Equal(.07f, s.Bar("XPBar"));  // 7 XP instead of 25
        }

        /// <summary>Flies into the hazards until game over, exits to the menu; returns the distance and the saved top 10.</summary>
        static (int Distance, int[] Top) GameOverWithTopTen(params int[] top)
        {
            // "Score_0" + i only forms two-digit keys for i below 10, so at most ten scores are
            // written. The out overload takes exactly these prefs, which is why Player is
            // prepended here.
            List<Screen> s = Level.Play("wait 5\npress W\nwait 16\nrelease W\nshow\nclick Canvas/Panel Game Over/Panel/Button EXIT\nwait 3\nshow\n",
                out Dictionary<string, string> saved, Level.Player.Concat(top.Select((v, i) => "Score_0" + i + "=" + v)).ToArray());
            // s[1] is the show after EXIT.
            Assert.Equal("menu", s[1].Scene);
            // int.Parse throws if any of the ten scores was not saved.
            return (s[0].Number("Distance"), Enumerable.Range(0, 10).Select(i => int.Parse(saved["Score_0" + i])).ToArray());
        }

        [Fact]
        public void ARunBelowTheWholeTopTenIsNotInsertedAndAMiddleOneShiftsTheRestDown()
        {
            int[] high = { 200, 190, 180, 170, 160, 150, 140, 130, 120, 110 };
            var (distance, top) = GameOverWithTopTen(high);
            // Below 110, the lowest saved score, so nothing may change.
            Assert.True(distance < 110, "distance " + distance);
            Assert.Equal(high, top);

            (distance, top) = GameOverWithTopTen(100, 95, 90, 85, 50, 45, 40, 35, 30, 25);
            // Between 85 and 50, so the run lands at index 4 and 25 falls off the end.
            Assert.InRange(distance, 51, 84);
            Assert.Equal(new[] { 100, 95, 90, 85, distance, 50, 45, 40, 35, 30 }, top);
        }

        [Fact]
        public void OnlyUnlockedPowerUpsReplaceThePlaceholdersAndHealingStopsAtFullHealth()
        {
            // Coin magnet and both healings unlocked; a hop into the hazards at 30 s brings health to 36, four healings follow
            List<Screen> s = Level.Play(Level.Every(1, 102, (30, "press W"), (34, "release W")), "Powerup0=1", "Powerup2=1", "Powerup3=1")
                .Where(x => x.Scene == "level 1").ToList();
            string[] kinds = s.SelectMany(x => x.Tagged("PowerUp")).Select(w => w.Name).Distinct().ToArray();
            Assert.Subset(new HashSet<string> { "PowerUp_CoinMagnet", "PowerUp_LesserLife", "PowerUp_GreaterLife" }, kinds.ToHashSet());
            Assert.True(kinds.Length >= 2, string.Join(", ", kinds));
            // 36 health shows as .36, proving the hit landed before the healings.
            Assert.True(s.Min(x => x.Bar("LifeBar")) < .4f);
            Assert.All(s, x => Assert.True(x.Bar("LifeBar") <= 1, "life " + x.Bar("LifeBar")));
            // At 96 with a lesser healing (20) ahead: it heals to 100, not 116
            Assert.Contains(s, x => x.Bar("LifeBar") == .96f && x.Tagged("PowerUp").Any(w => w.Name == "PowerUp_LesserLife" && w.X > 0));
            // The last screen is back at full health.
            Assert.Equal(1, s[^1].Bar("LifeBar"));
        }
    }
}
