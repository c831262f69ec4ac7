/*
 * Shows a loading message over the shop and checks the ShopItems under GridCustom on the first
 * frame, then at most once every 2 seconds. A check that ends with allLoaded true stops checking
 * and deactivates this GameObject; after more than 40 checks, checking stops anyway. ReCheck
 * resets the count, shows the buying message and turns checking back on.
 */
using UnityEngine;
using TPManagedDLL;
using UnityEngine.UI;

public class ShopWaitController : MonoBehaviour {

	public GameObject GridCustom;

    public Text message;
	private float checkTime;
	private float checkTimes;
	private bool allLoaded = true;

	public bool check = true;

	// Use this for initialization
	void Start () 
	{
		message.text = PMLocTextManager.GetLocalizedText("ShopLoading");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(check)
		{
			if(checkTime == 0f
				|| Time.time - checkTime > 2)
			{
				checkTime = Time.time;
				checkTimes++;
				allLoaded = true;

				ShopItem item;
				ShopItem[] items;
				
				items = GridCustom.GetComponentsInChildren<ShopItem> ();
				foreach (ShopItem i in items) 
				{
					{
						allLoaded = false;
						break;
					}				
				}

				allLoaded = true;
				
				if( allLoaded )
				{
					check = false;
					this.gameObject.SetActive(false);
				}

				if(checkTimes > 40)
				{
					check = false;
				}
			}
		}
	}

	public void ReCheck()
	{
		checkTimes = 0;
		message.text = PMLocTextManager.GetLocalizedText("ShopBuying");
		check = true;
	}
}
