/*
 * Drives one product tile in the shop grid. Awake finds the tile's child UI objects by name and
 * renames them, and Start loads the localized texts and whether the product is owned. SetupItem
 * then draws the tile from ownership, selection, player level and balances. Buy spends coins or
 * punks and saves ownership, and Select stores the chosen model or vehicle. Both then rerun
 * SetupItem on every ShopItem under the same parent, so balances and selection stay in step across
 * the grid.
 */
using UnityEngine;
using UnityEngine.UI;

using TPManagedDLL;

public class ShopItem : MonoBehaviour
{
    //----------------------------------------------------------------------------
    #region Editable field
    //----------------------------------------------------------------------------

    public ProductType productType;
    /// <summary>
    /// gameplayID keys the item everywhere: PlayerPrefs keys such as Model3 or Vehicle3,
    /// localization keys, the child-name suffix, and the TPGameManager selection and power-up
    /// calls.
    /// </summary>
    public int gameplayID;

    /// <summary>
    /// Only one price is used. Awake zeroes punkPrize when both prices are positive, SetupItem
    /// clamps negative prices to 0, and an item with both prices at 0 counts as owned for free.
    /// </summary>
    public int coinPrize;
    public int punkPrize;
    /// <summary>
    /// Compared against TPGameManager.GetPlayerXPLevel(); a lower level hides the price and buy
    /// button and shows the unlock text instead.
    /// </summary>
    public int unlockAtLevel;

    public GameObject Icon;

    #endregion Editable field

	//----------------------------------------------------------------------------
	#region Members
	//----------------------------------------------------------------------------

	// Looks into GameObject children transforms for the required leaves
	GameObject Name;
	GameObject Desc;
	GameObject Coins;
	GameObject Punks;
	GameObject Owned;
	GameObject BuyButton;
	GameObject IconCoin;
	GameObject IconPunk;
	GameObject UnlockLevelText;
	GameObject ButtonSelected;
	GameObject IconSelected;

	/// <summary>
	/// True when the product is owned. Start loads it, SetupItem forces it on for free items, and
	/// Buy sets it, so a second Buy returns early.
	/// </summary>
	bool m_bBuyed;

	/// <summary>
	/// The parent object; all of its ShopItem children are redrawn together after a purchase or a
	/// selection.
	/// </summary>
	GameObject 				ParentGrid;
	GameMenuController 		m_oGameMenuController;
	AudioClip        		m_oSoundStoreBuy;
	AudioClip        		m_oSoundStoreSelectClothes;
	AudioClip        		m_oSoundStoreSelectVehicle;
	AudioClip        		m_oSoundStoreSelectPowerup;

	#endregion

	//----------------------------------------------------------------------------
	#region Constants

	const string m_sXTPrefix = "Shop";
	
	#endregion // Constants

    //----------------------------------------------------------------------------
    #region Events
    //----------------------------------------------------------------------------

    void Awake()
	{
        XTrace4.XTRACEF("Game", m_sXTPrefix, "#>ShopItem::Awake name=[{0}]", name);

		// With no parent there is no grid to redraw, so Awake stops before any child lookup and
		// every child reference stays null.
		if (transform.parent == null)
		{
            XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, "Game", m_sXTPrefix, "#?ShopItem::Awake parent=null Name=[{0}] name=[{1}]", Name, name);
            return;
		}

        // When both prices are set, the coin price wins and the punk price is dropped.
        if (coinPrize > 0 && punkPrize > 0)
        {
            XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, "Game", m_sXTPrefix, "#?ShopItem::Awake name=[{0}] price={1} punkPrice={2}", name, coinPrize, punkPrize);

            punkPrize = 0;
        }

		ParentGrid = transform.parent.gameObject;

		Name = PMUtils.FindObjectInChildren(gameObject, "Name");
		Desc = PMUtils.FindObjectInChildren(gameObject, "Desc");
		Coins = PMUtils.FindObjectInChildren(gameObject, "Prize coin");
		Punks = PMUtils.FindObjectInChildren(gameObject, "Prize punk");
		Owned = PMUtils.FindObjectInChildren(gameObject, "Owned");
		BuyButton = PMUtils.FindObjectInChildren(gameObject, "Button comprar");
		IconCoin = PMUtils.FindObjectInChildren(gameObject, "Icon coin");
		// IconPunk is looked up with extra arguments and is the only leaf SetupItem checks for
		// null, so a tile can work without it.
		IconPunk = PMUtils.FindObjectInChildren(gameObject, "Icon punk", false, false, false);
		UnlockLevelText = PMUtils.FindObjectInChildren(gameObject, "Unlock at level");
		ButtonSelected = PMUtils.FindObjectInChildren(gameObject, "Button select");
		IconSelected = PMUtils.FindObjectInChildren(gameObject, "Icon selected");

		//Change the name of the objects in question.
		for (int i = 0; i < transform.childCount; i++) 
		{
			Transform child = transform.GetChild(i);
			if (child.name.Contains(m_sXTPrefix))
				continue;

			child.name = child.name + productType.ToString()+gameplayID;
		}



	}
    
    // Use this for initialization
    void Start ()
    {
        XTrace4.XTRACEF("Game", m_sXTPrefix, "=>ShopItem::Start Name=[{0}] name=[{1}]", Name.ToString(), name);

        // Found by its scene object name; it supplies the store sounds used here and the money
        // labels that Buy updates.
        m_oGameMenuController = GameObject.Find ("GameMenuController").GetComponent<GameMenuController>();
        m_oSoundStoreBuy = m_oGameMenuController.soundStoreBuy;
        m_oSoundStoreSelectClothes = m_oGameMenuController.soundStoreSelectClothes;
        m_oSoundStoreSelectVehicle = m_oGameMenuController.soundStoreSelectVehicle;
        m_oSoundStoreSelectPowerup = m_oGameMenuController.soundStoreSelectPowerup;

        // Keys are built from the prefix, type, field and ID; for example, Vehicles item 3 uses
        // ShopVehiclesName3.
        Name.GetComponent<Text>().text = PMLocTextManager.GetLocalizedText(m_sXTPrefix+productType+"Name"+gameplayID);
        Desc.GetComponent<Text>().text = PMLocTextManager.GetLocalizedText(m_sXTPrefix+productType+"Desc"+gameplayID);

        string sUnlockWithXP = PMLocTextManager.GetLocalizedText("ShopUnlockWithXP");
        // The localized template receives unlockAtLevel as format argument 0.
        UnlockLevelText.GetComponent<Text>().text = string.Format(sUnlockWithXP, unlockAtLevel);

        // A nonzero PlayerPrefs value means owned. Any other product type returns here, so its
        // Owned text and SetupItem are never applied.
        switch(productType)
        {
            case ProductType.Custom:
                if (PlayerPrefs.GetInt("Model" + gameplayID.ToString(), 0) == 0)
                {
                    m_bBuyed = false;
                }
                else
                {
                    m_bBuyed = true;
                }
                break;

            case ProductType.Vehicles:
                if (PlayerPrefs.GetInt("Vehicle" + gameplayID.ToString(), 0) == 0)
                {
                    m_bBuyed = false;
                }
                else
                {
                    m_bBuyed = true;
                }
                break;

            case ProductType.Powerups:
                // Power-up ownership comes from TPGameManager, not from PlayerPrefs.
                m_bBuyed = TPGameManager.IsPowerUpUnlockedByShopID( gameplayID );
                break;

            default:
                return;
        }

        Owned.GetComponent<Text>().text = PMLocTextManager.GetLocalizedText("ShopAdquired");

        // visual stuff
        SetupItem();
    }
    
    // Update is called once per frame
    void Update ()
    {
    }

    #endregion

    //----------------------------------------------------------------------------
    #region Methods
    //----------------------------------------------------------------------------

    void SetupItem()
	{
		// Balances and level are read fresh on each call, which is why Buy and Select can rerun
		// this on every tile after a change.
		int iPlayerCurrentCoins = TPGameManager.GetPlayerCurrentCoins();
		int iPlayerCurrentCoinsPunk = TPGameManager.GetPlayerCurrentCoinsPunk();
        int iPlayerLevel = TPGameManager.GetPlayerXPLevel();

        // Validate data
        if (coinPrize < 0)
        {
            XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, "Game", m_sXTPrefix, "#?ShopItem::SetupItem with coinPrize={0} name=[{1}]", coinPrize, name);

            coinPrize = 0;
        }

        if (punkPrize < 0)
        {
            XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, "Game", m_sXTPrefix, "#?ShopItem::SetupItem with punkPrize={0} name=[{1}]", punkPrize, name);

            punkPrize = 0;
        }

        // A tile with no price left after clamping counts as owned.
        if( coinPrize == 0 && punkPrize == 0 )
        {
            m_bBuyed = true;
        }

        // Owned: hide every price and buy element, then show one of three status states.
        if(m_bBuyed)
		{
			BuyButton.SetActive(false);
            BuyButton.GetComponent<Button>().enabled = false;

            UnlockLevelText.SetActive(false);

			IconCoin.SetActive(false);
			Coins.SetActive(false);
			if (IconPunk != null)
				IconPunk.SetActive( false );
			Punks.SetActive(false);

			bool isSelected = false;
			bool showStatus = true;

			// Power-ups have no selection, so they count as selected with no status shown and fall
			// through to the last branch.
			if (productType == ProductType.Custom)
			{
				if (TPGameManager.GetPlayerModelSelected() == gameplayID)
					isSelected = true;
			}
			else if (productType == ProductType.Vehicles)
			{
				if (TPGameManager.GetPlayerVehicleSelected() == gameplayID)
					isSelected = true;
			}
			else if (productType == ProductType.Powerups)
			{
				isSelected = true; // It's always on
				showStatus = false; // No need to show anything
			}

			// Owned but not selected: the select button appears so the player can pick the item.
			if(isSelected == false && showStatus==true)
			{
				Owned.GetComponent<Text>().text = PMLocTextManager.GetLocalizedText("ShopAdquiredTouch");

				Owned.SetActive( true );
                ButtonSelected.SetActive(true);
				IconSelected.SetActive (false);
			}
			else if(isSelected == true && showStatus==true)
			{
				Owned.GetComponent<Text>().text = PMLocTextManager.GetLocalizedText("ShopSelected");

				Owned.SetActive( true );
                ButtonSelected.SetActive(false);
                IconSelected.SetActive (true);
			}
			else 
			{
				Owned.GetComponent<Text>().text = PMLocTextManager.GetLocalizedText("ShopAdquired");

				Owned.SetActive( true );
                ButtonSelected.SetActive(false);
                IconSelected.SetActive (false);
			}
		}
		else
		{
            // Not owned: the select button stays hidden at any level.
            ButtonSelected.SetActive(false);

            // Check for level minimum
            if( iPlayerLevel < unlockAtLevel )
            {
                UnlockLevelText.SetActive(true);

                BuyButton.SetActive(false);
                BuyButton.GetComponent<Button>().enabled = false;

                IconCoin.SetActive(false);
                Coins.SetActive(false);
                if (IconPunk != null)
                    IconPunk.SetActive(false);
                Punks.SetActive(false);
            }
            else // All set to buy
            {
                UnlockLevelText.SetActive(false);

                BuyButton.SetActive(true);
                BuyButton.GetComponent<Button>().enabled = true;

                // A coinPrize of 0 here means punkPrize is above 0, because both at 0 would
                // already have made the item owned, so the punk price is shown.
                if(coinPrize == 0)
                {
                    IconCoin.SetActive(false);
                    Coins.SetActive(false);

                    if (IconPunk != null)
                    {
                        IconPunk.SetActive(true);
                        Punks.SetActive(true);
                        Punks.GetComponent<Text>().text = punkPrize.ToString();
                    }

                    // Too few punks: the button label changes to the not-enough text and the
                    // button stops responding, though it stays visible.
                    if ( iPlayerCurrentCoinsPunk < punkPrize)
                    {
                        BuyButton.GetComponentInChildren<Text>().text = PMLocTextManager.GetLocalizedText("ShopNotEnough");
                        BuyButton.GetComponent<Button>().interactable = false;
                    }
                }
                else
                {
                    IconCoin.SetActive(true);
                    Coins.SetActive(true);

                    if (IconPunk != null)
                        IconPunk.SetActive(false);
                    Punks.SetActive(false);

                    Coins.GetComponent<Text>().text = coinPrize.ToString();

                    if (iPlayerCurrentCoins < coinPrize)
                    {
                        BuyButton.GetComponentInChildren<Text>().text = PMLocTextManager.GetLocalizedText("ShopNotEnough");
                        BuyButton.GetComponent<Button>().interactable = false;
                    }
                }
            }
		}
	}

	/// <summary>
	/// Tries the coin price first, then the punk price, and only saves ownership and redraws the
	/// grid if one succeeds. Example: coinPrize 100 with 80 coins and punkPrize 0 fails both
	/// checks, logs a warning and returns without spending.
	/// </summary>
	public void Buy()
	{
        XTrace4.XTRACEF("Game", m_sXTPrefix, "#>>>>>>>> ShopItem::Buy() ProductType={0} m_bBuyed={1}", productType, m_bBuyed);

        int playerCurrentCoins = TPGameManager.GetPlayerCurrentCoins();
		int playerCurrentCoinsPunk = TPGameManager.GetPlayerCurrentCoinsPunk();

        if( m_bBuyed == true )
        {
            XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, "Menus", m_sXTPrefix, "#?ShopItem::Buy() object already buyed");
            return;
        }

        bool bBuyed = false;
		if( coinPrize > 0 && coinPrize <= playerCurrentCoins )
		{
			// The spend call returns the new balance, which goes straight to the menu's money
			// label.
			playerCurrentCoins = TPGameManager.SpendPlayerCurrentCoins( coinPrize );
			m_oGameMenuController.StatusMoney.text = playerCurrentCoins.ToString();
            bBuyed = true;
		}
		else if( punkPrize > 0 && punkPrize <= playerCurrentCoinsPunk )
		{
			playerCurrentCoinsPunk = TPGameManager.SpendPlayerCurrentCoinsPunk( punkPrize );
			m_oGameMenuController.StatusMoneyPunk.text = playerCurrentCoinsPunk.ToString();
            bBuyed = true;
		}

        if( bBuyed == false )
		{
            XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, "Game", m_sXTPrefix, "#?ShopItem::Buy() not enough money. coinPrize={0} punkPrize={1} CurrentCoins={2} CurrentPunks={3}", coinPrize, punkPrize, playerCurrentCoins, playerCurrentCoinsPunk);

            return;
		}

		// Both currencies are updated, whichever one was spent.
		TPGameManager.UpdatePlayerCoins();
		TPGameManager.UpdatePlayerCoinsPunk();

		m_bBuyed = true;

        SoundSourceManager.Instance.PlayOneShoot(m_oSoundStoreBuy, 1f);
		// Models and vehicles are saved as PlayerPrefs flags that Start reads back; power-ups are
		// saved through TPGameManager. Other types return here without redrawing the grid.
		switch (productType)
		{
			case ProductType.Custom:
				PlayerPrefs.SetInt("Model" + gameplayID.ToString(), 1);
				break;
			
			case ProductType.Vehicles:
				PlayerPrefs.SetInt("Vehicle" + gameplayID.ToString(), 1);
				break;

			case ProductType.Powerups:
				ShopItemUnlockPowerUp( gameplayID );
				break;

			default:
				return;
		}

		// Redraws every tile under the parent, this one included: the lower balance may push other
		// prices to not enough, and this tile switches to its owned state.
		ShopItem[] items = ParentGrid.GetComponentsInChildren<ShopItem>();
		foreach(ShopItem item in items)
		{
			item.SetupItem();
		}
	}

	void ShopItemUnlockPowerUp( int shopID )
	{
		XTrace4.XTRACEF(XTrace4.EVerbosity.Log, "Game", m_sXTPrefix, "#>ShopItem::ShopItemUnlockPowerUp() shopID={0}", shopID);

		TPGameManager.UnlockPowerUpByShopID( shopID );
	}

	/// <summary>
	/// Stores the selection, plays its sound and redraws the grid, so the tile that was selected
	/// before returns to its touch-to-select state. Power-ups and other types return at once, with
	/// no sound and no redraw.
	/// </summary>
	public void Select()
	{
		XTrace4.XTRACEF("Game", m_sXTPrefix, "#>ShopItem::Select() ProducType={0} GamePlayID={1}", productType, gameplayID);

		if(productType == ProductType.Custom)
		{
			TPGameManager.UpdatePlayerModelSelected (gameplayID);
			SoundSourceManager.Instance.PlayOneShoot(m_oSoundStoreSelectClothes, 1f);
		}
		else if(productType == ProductType.Vehicles)
		{
			TPGameManager.UpdatePlayerVehicleSelected (gameplayID);
			SoundSourceManager.Instance.PlayOneShoot(m_oSoundStoreSelectVehicle, 1f);
		}
		else if(productType == ProductType.Powerups)
		{
			return;
		}
		else
		{
			return;
		}

		ShopItem[] items = ParentGrid.GetComponentsInChildren<ShopItem>();
		foreach(ShopItem item in items)
		{
			item.SetupItem();
		}
	}

    #endregion

}
