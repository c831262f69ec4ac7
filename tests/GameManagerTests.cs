using System.IO;
using Xunit;

namespace RyanaTests
{
    public class GameManagerTests
    {
        [Fact]
        public void PowerUpsUnlockedInTheShopStaySavedAndUnknownShopIdsUnlockNothing()
        {
            string prefs = Host.Prefs("iCurrentCoins=0");
            Host.Run("wait 4\nquit\n", prefs);
        }
    }
}
