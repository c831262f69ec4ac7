/*
 * Records which rewarded-video purpose was last requested so other code can query it later. Each
 * showRewardedVideo method sets at most one of three flags; the Promo variant clears all three and
 * stores a coin reward that GetCoinsGained reads back. The WatchForDiscount variant also keeps the
 * given ShopItem, which no other method clears, so getShopItem returns the last one passed.
 */
using UnityEngine;
using TPManagedDLL;

public class StartAppIntegration : MonoBehaviour 
{
	int coinsGained;
	bool continuePlaying;
	bool eachfour;
	bool watchForDiscount;
	ShopItem item;
	// Use this for initialization
	void Start () {
	
	}
	
	
	public bool isContinue()
	{
		return continuePlaying;
	}
	
	public bool isEachFour()
	{
		return eachfour;
	}
	
	public bool isWatchForDiscount()
	{
		return watchForDiscount;
	}
	
	public ShopItem getShopItem()
	{
		return item;
	}
	public int GetCoinsGained()
	{
		return coinsGained;
	}
	public void SetCoinsGained(int coinReward)
	{
		coinsGained = coinReward;
	}
	public void loadRewardedVideo()
	{
	}
	
	public void showRewardedVideo_Promo(int coinReward)
	{
		continuePlaying=false;
		eachfour = false;
		watchForDiscount = false;
		SetCoinsGained(coinReward);
	}
	public void showRewardedVideo_Continue()
	{
		continuePlaying=true;
		eachfour = false;
		watchForDiscount = false;
	}
	public void showRewardedVideo_EachFour()
	{
		eachfour = true;
		continuePlaying=false;
		watchForDiscount = false;
	}
	public void showRewardedVideo_WatchForDiscount(ShopItem i)
	{
		item = i;
		eachfour = false;
		continuePlaying=false;
		watchForDiscount = true;
	}
	
	public void removeBanner()
	{
	}
}
