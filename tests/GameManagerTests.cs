/*
 * Drives the game manager inside this process. The static constructor registers the assets and
 * calls Wellcome once for the whole class. The tests then check power-up unlocks, coin spending,
 * objectives and localized text. All tests share one manager, and the assembly attribute turns off
 * parallel runs, so a test reads its starting value wherever earlier tests may have changed it.
 */
using TPManagedDLL;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RyanaTests
{
    /// <summary>TPGameManager's rules, in this process, through its own public calls (one game manager for the whole class).</summary>
    public class GameManagerTests
    {
        static GameManagerTests()
        {
            RyanaHost.Assets.Register();
            TPGameManager.Instance.Wellcome();
        }

        [Fact]
        public void PowerUpsUnlockByShopIdIntoTheSavedBitfieldAndUnknownIdsUnlockNothing()
        {
            // Other tests may already have unlocked power-ups, so the checks compare against this
            // starting bitfield rather than against zero.
            int before = TPGameManager.GetUnlockedPowerUpsBitfield();
            TPGameManager.UnlockPowerUpByShopID(5);
            Assert.True(TPGameManager.IsPowerUpUnlockedByShopID(5));
            // Shop id 5 sets only the PowerUp_Missile bit, OR-ed into the bits already set.
            Assert.Equal(before | 1 << (int)TPGameManager.PowerUpList.PowerUp_Missile, TPGameManager.GetUnlockedPowerUpsBitfield());
            // The unlock is also saved as 1 under "Powerup" followed by the power-up's index.
            Assert.Equal(1, PlayerPrefs.GetInt("Powerup" + (int)TPGameManager.PowerUpList.PowerUp_Missile));
            // Ids 6, 7, 0 and 42 map to no power-up, so each reads as locked and the bitfield
            // stays as it was after the missile.
            foreach (int unknown in new[] { 6, 7, 0, 42 })
            {
                TPGameManager.UnlockPowerUpByShopID(unknown);
                Assert.False(TPGameManager.IsPowerUpUnlockedByShopID(unknown));
            }
            Assert.Equal(before | 1 << (int)TPGameManager.PowerUpList.PowerUp_Missile, TPGameManager.GetUnlockedPowerUpsBitfield());
        }

        [Fact]
        public void SpendingMoreCoinsThanOwnedSpendsNothing()
        {
            // The returned total stands for the coins owned: asking for one more than that leaves
            // it unchanged, and spending all of it leaves 0.
            int coins = TPGameManager.GainPlayerCurrentCoins(10);
            Assert.Equal(coins, TPGameManager.SpendPlayerCurrentCoins(coins + 1));
            Assert.Equal(0, TPGameManager.SpendPlayerCurrentCoins(coins));
            int punk = TPGameManager.GainPlayerCurrentCoinsPunk();
            Assert.Equal(punk, TPGameManager.SpendPlayerCurrentCoinsPunk(punk + 1));
        }

        [Fact]
        public void ObjectivesAreReportedOnceAndThePunkItemsObjectiveUnlocksTheNextWorld()
        {
            TPGameManager.SetCurrentLevel(2, "level 3");
            int distance = TPGameManager.GetLevelObjectiveDistance(), messages = TPGameManager.GetLevelObjectiveMessages(-1);
            // One metre short of the distance but with all the letters, so only the messages
            // objective is met.
            TPGameManager.SetLevelValues(distance - 1, messages, 0);
            Assert.False(TPGameManager.CheckIfDistanceObjectiveIsAchieved(-1));
            Assert.True(TPGameManager.CheckIfMessagesObjectiveIsAchieved(-1));
            // A met objective reports true only once; asking again returns false.
            Assert.False(TPGameManager.CheckIfMessagesObjectiveIsAchieved(-1));
            Assert.False(TPGameManager.IsInSteampunkItemsMode());

            // Meeting the distance as well completes both objectives, which turns on steampunk
            // items mode but still leaves world 3 locked.
            TPGameManager.SetLevelValues(distance, 0, 0);
            Assert.True(TPGameManager.CheckIfDistanceObjectiveIsAchieved(-1));
            Assert.True(TPGameManager.IsInSteampunkItemsMode());
            Assert.False(TPGameManager.IsWorldUnlocked(3));

            // Reaching the punk items count unlocks world 3, while world 5 stays locked.
            TPGameManager.SetLevelValues(0, 0, TPGameManager.GetLevelObjectivePunkItems(-1));
            Assert.True(TPGameManager.CheckIfPunkItemsObjectiveIsAchieved(-1));
            Assert.True(TPGameManager.IsWorldUnlocked(3));
            Assert.True(TPGameManager.IsWorldUnlocked(0));
            Assert.False(TPGameManager.IsWorldUnlocked(5));
        }

        [Fact]
        public void LocalizedTextIdsIgnoreCaseUnknownIdsGiveTheMissingMarkAndEscapedBreaksBecomeLineBreaks()
        {
            // Text ids match regardless of case, an unknown id gives "#?**", and the true argument
            // turns escaped breaks into "\n".
            PMLocTextManager.SetCurrentLanguage(PMLocTextManager.Lang.eEnglish);
            Assert.Equal("Play", PMLocTextManager.GetLocalizedText("MenuPlay"));
            Assert.Equal("Play", PMLocTextManager.GetLocalizedText("mENUplay"));
            Assert.Equal("#?**", PMLocTextManager.GetLocalizedText("NoSuchTextId"));
            Assert.Equal("Shoot with Space or B.\nFill the gauge with coins and fire the turbo!", PMLocTextManager.GetLocalizedText("TutorialHelp01", true));
        }
    }
}
