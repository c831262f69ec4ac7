using System.Collections.Generic;
using TPManagedDLL;
using UnityEngine;
using Xunit;

namespace RyanaTests
{
    /// <summary>Components no scene uses (SkinsManager, StartAppIntegration) and the helpers the menu rests on, in this process through their public calls.</summary>
    public class ComponentTests
    {
        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        [Fact]
        public void SkinsManagerWearsTheInitialMotoAndNotAnUnknownOne()
        {
            SkinsManager skins = SkinsManager.Instance;
            Assert.True(skins.WearMoto("inicial"));
            Assert.Equal("inicial", skins.getEnabledMoto());
            bool worn = false;
            try { worn = skins.WearMoto("dorada"); } catch (KeyNotFoundException) { }  // the game's lookup throws on an unknown name
            Assert.False(worn);
            Assert.Equal("inicial", skins.getEnabledMoto());
        }

        [Fact]
        public void EachRewardedVideoSetsItsModeAloneThePromoSetsCoinsAndTheDiscountItemIsKept()
        {
            StartAppIntegration ads = new GameObject("StartApp").AddComponent<StartAppIntegration>();
            ShopItem item = new GameObject("Item").AddComponent<ShopItem>();
            (bool, bool, bool) Modes() => (ads.isContinue(), ads.isEachFour(), ads.isWatchForDiscount());
            ads.showRewardedVideo_Continue();
            Assert.Equal((true, false, false), Modes());
            ads.showRewardedVideo_EachFour();
            Assert.Equal((false, true, false), Modes());
            ads.showRewardedVideo_WatchForDiscount(item);
            Assert.Equal((false, false, true), Modes());
            ads.showRewardedVideo_Promo(50);
            Assert.Equal((false, false, false), Modes());
            Assert.Equal(50, ads.GetCoinsGained());
            Assert.Same(item, ads.getShopItem());
            Object.DestroyImmediate(ads.gameObject);
            Object.DestroyImmediate(item.gameObject);
        }

        [Fact]
        public void FindObjectInChildrenFollowsPathsRecursesOnRequestSkipsInactiveAndReturnsNullWhenMissing()
        {
            GameObject root = new GameObject("PMUtilsRoot"), b = Child(Child(root, "A"), "B"), c = Child(b, "C");
            Assert.Same(c, PMUtils.FindObjectInChildren(root, "A/B/C"));
            Assert.Null(PMUtils.FindObjectInChildren(root, "C"));
            Assert.Same(c, PMUtils.FindObjectInChildren(root, "C", true));
            Assert.Null(PMUtils.FindObjectInChildren(root, "A/X/C", true));
            Assert.Null(PMUtils.FindObjectInChildren(root, "Missing", true));
            b.SetActive(false);
            Assert.Null(PMUtils.FindObjectInChildren(root, "C", true, true));
            Assert.Same(c, PMUtils.FindObjectInChildren(root, "C", true, false));
            b.SetActive(true);
            Assert.Same(c, PMUtils.FindObjectInChildren(root, "A/B/C", bDisableIfFound: true));
            Assert.False(c.activeSelf);
            Assert.True(b.activeSelf);  // only the object found, not the path's parents
            Object.DestroyImmediate(root);
        }

        [Fact]
        public void ACapturedSoundSourceIsNotUsedForOneShotsUntilReleased()
        {
            SoundSourceManager sounds = SoundSourceManager.Instance;
            AudioClip clip = new AudioClip("long", 600f), other = new AudioClip("other", 600f);
            AudioSource mine = sounds.CaptureSource();
            int pool = sounds.GetComponents<AudioSource>().Length;
            for (int i = 0; i <= pool; i++) sounds.PlayOneShoot(clip, 1f);  // more shots than free sources
            Assert.False(mine.isPlaying);
            Assert.NotSame(clip, mine.clip);

            mine.clip = other;
            mine.Play();
            sounds.ReleaseSource(mine, true);
            Assert.False(mine.isPlaying);
            sounds.PlayOneShoot(other, 1f);  // every other source is busy: the released one plays it
            Assert.True(mine.isPlaying);
            sounds.StopAllSounds();
        }
    }
}
