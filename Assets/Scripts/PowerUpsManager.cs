/*
 * Runs the timed power-ups: it loads the prefabs, decides which ones spawn in the level, and
 * applies a pickup when one is collected. Awake creates the per-type arrays, and Start then calls
 * ResetOnSceneLoad to find the controllers, the HUD icons and the unlocked bitfield.
 * ChangePowerUpGameObjects replaces the placeholder objects in the scene with prefabs whose names
 * are enum names. ActivatePowerUp matches on those names to start a timer or to heal. Each
 * FixedUpdate counts the timers down, animates or hides the icons, and pulls coins and messages
 * toward the player while a magnet timer is positive.
 */
using UnityEngine;
using UnityEngine.UI;
using TPManagedDLL;

public class	PowerUpsManager	:	MonoBehaviour
{
	[System.FlagsAttribute]
	public	enum	PowerUpList
	{
		/// <summary>
		/// The value of each member is also its index into powerUpModels and the timer arrays, and
		/// its bit position in the unlocked bitfield (1 &lt;&lt; value). PowerUp_Size is the count
		/// used to size those arrays.
		/// </summary>
		PowerUp_CoinMagnet	= 0,
		PowerUp_MessageMagnet	=	1,
		PowerUp_LesserLife	=	2,
		PowerUp_GreaterLife	=	3,
		PowerUp_Missile=4,
		PowerUp_Size=5
	} 

	/// <summary>
	/// Prefabs are loaded in Awake and indexed by PowerUpList value. ChangePowerUpGameObjects
	/// instantiates from this array.
	/// </summary>
	Object [] powerUpModels;

	/// <summary>
	/// Seconds left for each power-up. A value above 0 means active. FixedUpdate keeps counting
	/// down while the value is &gt;= 0 and hides the icon once it goes negative.
	/// </summary>
	float[] fTimerPowerUp;
	/// <summary>
	/// Seconds left of the icon's pulsing animation after a pickup. While this is above 0, it
	/// overrides the shrink-by-timer scale.
	/// </summary>
	float[] fTimerPowerUpBouncing;
	/// <summary>
	/// Bit i set means PowerUpList value i may spawn. It is reloaded from TPGameManager in
	/// ResetOnSceneLoad.
	/// </summary>
	int m_iUnlockedPowerUpsBitField;
	
	GameObject oUIPowerUpIconMissile;
	GameObject oUIPowerUpIconCoinMagnet;
	GameObject oUIPowerUpIconMessageMagnet;

	GameController gameController;
	InterfaceController interfaceController;

	private const float fRangeCoinMagnet = 6.0f;
	private const float fSpeedCoinMagnet = 9.0f;

	private const float	fRangeMessageMagnet		=	16.0f;
	private const float	fSpeedMessageMagnet		=	11.0f;

	private const string m_sXTPrefix = "PlayerController";

	/// <summary>
	/// Awake runs before Start, so these arrays exist before ResetOnSceneLoad writes to them.
	/// </summary>
	void Awake()
	{
		XTrace4.XTRACEX("Powerups", m_sXTPrefix, ":> PowerUpsManager::Awake()");
		m_iUnlockedPowerUpsBitField = 0;	//	Ningun powerup desbloqueado
		// Life prefabs are loaded here even though they have no HUD icon, because they can still
		// be spawned in the scene.
		this.powerUpModels = new Object[(int)PowerUpList.PowerUp_Size];
		this.powerUpModels[(int)PowerUpList.PowerUp_LesserLife]		= Resources.Load("PowerupsModels/PowerUpVidaLv1");
		this.powerUpModels[(int)PowerUpList.PowerUp_GreaterLife]	=	Resources.Load("PowerupsModels/PowerUpVidaLv2");
		this.powerUpModels[(int)PowerUpList.PowerUp_CoinMagnet] = Resources.Load("PowerupsModels/PowerUpMagnetCoinModel");
		this.powerUpModels[(int)PowerUpList.PowerUp_MessageMagnet] = Resources.Load("PowerupsModels/PowerUpMagnetMessages");
		this.powerUpModels[(int)PowerUpList.PowerUp_Missile] = Resources.Load("PowerupsModels/PowerUpMissile");

		fTimerPowerUp = new float[(int)PowerUpList.PowerUp_Size];
		fTimerPowerUpBouncing = new float[(int)PowerUpList.PowerUp_Size];

		XTrace4.XTRACEX("Powerups", m_sXTPrefix, ":< PowerUpsManager::Awake()");
	}


	void Start()
	{
		XTrace4.XTRACEX("Powerups", m_sXTPrefix, "=>PowerUpsManager::Start()");

		//	Realiza la inicializacion basica
		this.ResetOnSceneLoad();

		XTrace4.XTRACEX("Powerups", m_sXTPrefix, "#>PowerUpsManager::Start()");
	}

	void OnDestroy()
	{
		Debug.Log("PowerUpsManager was destroyed");
	}

	//	Reinitialize after an scene load
	public	void	ResetOnSceneLoad()
	{
		GameObject oGameControllerAux = GameObject.FindGameObjectWithTag("GameController");
		gameController = oGameControllerAux.GetComponent<GameController>();
		if (gameController == null)
		{
			XTrace4.XTRACEX(XTrace4.EVerbosity.Display, "Powerups", m_sXTPrefix, "#!ERROR: No encontrado GameController (ResetOnSceneLoad)");
		}
		// The InterfaceController is expected on the same object as the GameController.
		interfaceController = gameController.GetComponent<InterfaceController>();

		//	Buscar los iconos de powerups en la escena actual
		this.oUIPowerUpIconMissile	=	InitUIPowerUpIcon("UIIconPowerUpMissile");
		this.oUIPowerUpIconCoinMagnet = InitUIPowerUpIcon("UIIconPowerUpCoinMagnet");
		this.oUIPowerUpIconMessageMagnet = InitUIPowerUpIcon("UIIconPowerUpMessageMagnet");

		//	Actualizar los powerups desbloqueados
		m_iUnlockedPowerUpsBitField = TPGameManager.GetUnlockedPowerUpsBitfield();

		// All timers go back to 0 and none are negative. On the next unpaused FixedUpdate, each
		// timer is still >= 0, so it is decremented once before its icon is hidden.
		this.ResetPowerUpTimers();
	}

	public	void	ResetPowerUpTimers()
	{
		this.fTimerPowerUp[(int)PowerUpList.PowerUp_CoinMagnet]		= 0.0f;
		this.fTimerPowerUpBouncing[(int)PowerUpList.PowerUp_CoinMagnet] = 0.0f;
		this.fTimerPowerUp[(int)PowerUpList.PowerUp_MessageMagnet] = 0.0f;
		this.fTimerPowerUpBouncing[(int)PowerUpList.PowerUp_MessageMagnet] = 0.0f;
		this.fTimerPowerUp[(int)PowerUpList.PowerUp_LesserLife]		= 0.0f;
		this.fTimerPowerUpBouncing[(int)PowerUpList.PowerUp_LesserLife] = 0.0f;
		this.fTimerPowerUp[(int)PowerUpList.PowerUp_GreaterLife]	= 0.0f;
		this.fTimerPowerUpBouncing[(int)PowerUpList.PowerUp_GreaterLife] = 0.0f;
		this.fTimerPowerUp[(int)PowerUpList.PowerUp_Missile]	= 0.0f;
		this.fTimerPowerUpBouncing[(int)PowerUpList.PowerUp_Missile] = 0.0f;
	}

	/// <summary>
	/// GameObject.Find only finds active objects. The icon is therefore looked up while it is still
	/// visible, and then hidden until a pickup shows it. The result is null if the icon is not in
	/// the scene, and callers check for that.
	/// </summary>
	public	GameObject	InitUIPowerUpIcon(string sName)
	{
		GameObject oUIPowerUpIconAux = GameObject.Find(sName);
		if ( oUIPowerUpIconAux != null )
		{
			oUIPowerUpIconAux.SetActive(false);
		}
		else
		{
			XTrace4.XTRACEX(XTrace4.EVerbosity.Verbose, "Powerups", m_sXTPrefix, "#!ERROR: No encontrado en la escena " + sName);
		}
		return oUIPowerUpIconAux;
	}
	

	
	/// <summary>
	/// Nothing here runs before the game starts or while it is paused, so timers, icon animations
	/// and magnets all freeze. Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
	/// </summary>
	public void FixedUpdate()
	{
		if (!gameController.IsGameStarted() || interfaceController.IsGamePaused())
			return;

		for ( int iPowerUpCnt = 0; iPowerUpCnt < (int)PowerUpList.PowerUp_Size; iPowerUpCnt++ )
		{
			//	Reset the player powerups => Esconde los iconos
			if ( this.fTimerPowerUp[iPowerUpCnt] >= 0.0f )
			{
				GameObject oUIPowerUpIconGameObject = this.GetUIPowerUpIconGameObject((PowerUpList)iPowerUpCnt);
				if (oUIPowerUpIconGameObject != null)
				{
					// Pulse phase: scale = 1 + sin(t*5)*0.4, so it swings between 0.6 and 1.4. For
					// example, at t = 0.314 the sine of 1.57 is about 1, which gives a scale of
					// 1.4.
					if ( this.fTimerPowerUpBouncing[iPowerUpCnt] > 0.0f )
					{
						float	fBouncingScale = 1.0f + Mathf.Sin(this.fTimerPowerUpBouncing[iPowerUpCnt]*5.0f)*0.4f;

						oUIPowerUpIconGameObject.transform.localScale	=	new Vector3(fBouncingScale, fBouncingScale, 1);
					}
					else
					{
						// The icon keeps full size 1 while more than 2 seconds remain and shrinks
						// linearly in the final 2 seconds, with 0.01 as the floor. Examples: timer
						// 5 gives 1.0, timer 1 gives 0.5, and timer 0 gives 0.01.
						float	fIconScale	=	Mathf.Max(0.01f,Mathf.Min(2.0f, this.fTimerPowerUp[iPowerUpCnt])/2.0f);

						oUIPowerUpIconGameObject.transform.localScale	=	new Vector3(fIconScale, fIconScale, 1);
					}
				}

				this.fTimerPowerUp[iPowerUpCnt] -= Time.deltaTime;
				this.fTimerPowerUpBouncing[iPowerUpCnt] -= Time.deltaTime;
			}
			else
			{
				// This returns null for the life types, so for them only the timer runs, with no
				// icon.
				GameObject oUIPowerUpIconGameObject = this.GetUIPowerUpIconGameObject((PowerUpList)iPowerUpCnt);
				if (oUIPowerUpIconGameObject != null)
				{
					oUIPowerUpIconGameObject.SetActive(false);
				}
			}
		}

		//	Magnet CoinPowerup Action
		Vector3		v3PlayerPosition = gameController.oPlayer.transform.position;

		//	Magnet for coins
		if (IsCoinMagnetPowerUpActive())
		{
			// Coins are searched by tag every fixed step, and only those closer than
			// fRangeCoinMagnet (6 units, in 3D distance) are pulled.
			GameObject[] oCoins	=	GameObject.FindGameObjectsWithTag("Coin");
			foreach ( GameObject	oCoin	in	oCoins)
			{
				if (Vector3.Distance(v3PlayerPosition, oCoin.transform.position) < fRangeCoinMagnet)
				{
					//	La velocidad es mayor si la moneda queda detras del jugador
					float fSpeedHorizontal = (oCoin.transform.position.x<v3PlayerPosition.x) ? (2*fSpeedCoinMagnet) : fSpeedCoinMagnet;
					// Coins behind the player move at 18 units per second instead of 9, so they
					// can catch up with the moving player.
					oCoin.transform.position = Vector2.MoveTowards(oCoin.transform.position, v3PlayerPosition, fSpeedHorizontal*Time.deltaTime);
				}
			}
		}

		//	Magnet for messages
		if (IsMessageMagnetPowerUpActive())
		{
			// Messages have a wider pull radius (16) and one speed (11 units per second) whatever
			// their side.
			GameObject[] oMessages = GameObject.FindGameObjectsWithTag("Message");
			foreach (GameObject oMessage in oMessages)
			{
				if (Vector3.Distance(v3PlayerPosition, oMessage.transform.position) < fRangeMessageMagnet)
				{
					oMessage.transform.position = Vector2.MoveTowards(oMessage.transform.position, v3PlayerPosition, fSpeedMessageMagnet*Time.deltaTime);
				}
			}
		}
	}
	
	public	bool	IsMissilePowerUpActive()
	{
		// The check is strictly above 0, so a timer of exactly 0, as after ResetPowerUpTimers,
		// counts as inactive.
		return this.fTimerPowerUp[(int)PowerUpList.PowerUp_Missile] > 0.0f;
	}
	
	public	bool	IsCoinMagnetPowerUpActive()
	{
		return this.fTimerPowerUp[(int)PowerUpList.PowerUp_CoinMagnet] > 0.0f;
	}

	public bool IsMessageMagnetPowerUpActive()
	{
		return this.fTimerPowerUp[(int)PowerUpList.PowerUp_MessageMagnet] > 0.0f;
	}


	/// <summary>
	/// Dispatch is by the object's name, and ChangePowerUpGameObjects sets these names from
	/// PowerUpList.ToString(). A repeat pickup replaces the remaining time with the full duration;
	/// it does not add to it.
	/// </summary>
	public void ActivatePowerUp(GameController gameController, GameObject oGotPowerUpIconGameObject)
	{
		XTrace4.XTRACEF("Powerups", m_sXTPrefix, "##ActivatePowerUp {0}", oGotPowerUpIconGameObject.name);

		PowerUpList	powerUpToActivate = PowerUpList.PowerUp_CoinMagnet;
		// This stays 0 for the life types. They act once through HealDamage and have no lasting
		// timer.
		float	fDurationToApply = 0;
		bool	bUpdateIt = true;
		
		if ( oGotPowerUpIconGameObject.name == "PowerUp_CoinMagnet" )
		{
			powerUpToActivate = PowerUpList.PowerUp_CoinMagnet;
			fDurationToApply  = GameConfig.gameConfig.fDurationCoinMagnetPowerUp;
		}
		else if (oGotPowerUpIconGameObject.name == "PowerUp_MessageMagnet")
		{
			powerUpToActivate = PowerUpList.PowerUp_MessageMagnet;
			fDurationToApply = GameConfig.gameConfig.fDurationMessageMagnetPowerUp;
		}
		else if ( oGotPowerUpIconGameObject.name == "PowerUp_Missile" )
		{
			powerUpToActivate = PowerUpList.PowerUp_Missile;
			fDurationToApply  = GameConfig.gameConfig.fDurationMissilePowerUp;
		}
		else if ( oGotPowerUpIconGameObject.name == "PowerUp_LesserLife" )
		{
			gameController.HealDamage((int)GameConfig.gameConfig.lesserHealing);
			powerUpToActivate = PowerUpList.PowerUp_LesserLife;
		}
		else if ( oGotPowerUpIconGameObject.name == "PowerUp_GreaterLife" )
		{
			gameController.HealDamage((int)GameConfig.gameConfig.greaterHealing);
			powerUpToActivate = PowerUpList.PowerUp_GreaterLife;
		}
		else
		{
			XTrace4.XTRACEF("Powerups", m_sXTPrefix, "#!Powerup desconocido {0}", oGotPowerUpIconGameObject.name);
			bUpdateIt = false;
		}

		if ( bUpdateIt )
		{
			// Timers are set only when the type has an icon. A magnet or missile whose icon is
			// missing from the scene is therefore not activated, although the sound below still
			// plays.
			GameObject	oUIPowerUpIconGameObject = GetUIPowerUpIconGameObject(powerUpToActivate);
			if ( oUIPowerUpIconGameObject != null )
			{
				fTimerPowerUp[(int)powerUpToActivate] = fDurationToApply;
				fTimerPowerUpBouncing[(int)powerUpToActivate]	= GameConfig.gameConfig.fDurationPowerUpBouncing;
				// The icon starts at double size, and the pulsing in FixedUpdate then takes over
				// while the bouncing timer is above 0.
				oUIPowerUpIconGameObject.transform.localScale	=	new Vector3(2,2,1);
				oUIPowerUpIconGameObject.SetActive(true);	//	Activa el icono
			}
			
			//	Play the sound of the PowerUp
			Singleton<SoundSourceManager>.Instance.PlayOneShoot(Singleton<GameSounds>.Instance.soundTakePowerUp,		Singleton<GameSounds>.Instance.volSoundTakePowerUp);
		}
	}

	/// <summary>
	/// Each object named "Powerup" in the list is turned into a random unlocked power-up or
	/// deactivated. Objects with other names are only logged.
	/// </summary>
	public void ChangePowerUpGameObjects(GameObject[] PowerUpInSceneList, float fPlayerHealth)
	{
		XTrace4.XTRACEX("Powerups", m_sXTPrefix, "::PowerUpsManager::ChangePowerUpGameObjects");


		// This is a compact list of eligible types. Only the first iNPowerUpsInScene entries are
		// filled.
		PowerUpList[] powerUps = new PowerUpList[(int)PowerUpList.PowerUp_Size];
		// contador total de powerups disponibles
		int iNPowerUpsInScene = 0;
		for ( int iPowerUpCnt = 0; iPowerUpCnt < (int)PowerUpList.PowerUp_Size; iPowerUpCnt++ )
		{
			// Healing pickups are offered only to a hurt player: the lesser one at health 80 or
			// below, and the greater one at 60 or below.
			if (iPowerUpCnt == (int)PowerUpList.PowerUp_LesserLife && fPlayerHealth > 80)
				continue;
			if (iPowerUpCnt == (int)PowerUpList.PowerUp_GreaterLife && fPlayerHealth > 60)
				continue;

			if ((this.m_iUnlockedPowerUpsBitField & (1 << iPowerUpCnt)) != 0)
			{
				powerUps[iNPowerUpsInScene] = (PowerUpList)iPowerUpCnt;
				iNPowerUpsInScene++;
			}
		}
		XTrace4.XTRACEF("Powerups", m_sXTPrefix, "iNPowerUpsActivated={0}", iNPowerUpsInScene);

		//	Si no quedan power ups => Elimino los gameObjects de la escena
		if ( iNPowerUpsInScene == 0 )
		{
			foreach ( GameObject powerUpGameObject in PowerUpInSceneList )
			{
				powerUpGameObject.SetActive(false);
			}
		}
		else
		{
			//	At least 1 power up
			int iPrevPowerUpPicked = -1;
			//	Cambiar los GameObject of powerups
			foreach ( GameObject powerUpGameObject in PowerUpInSceneList )
			{
				XTrace4.XTRACEF("Powerups", m_sXTPrefix, "==powerUpModel=[{0}]", powerUpGameObject.name);
				if (powerUpGameObject.name == "Powerup")
				{
					// Random.Range with ints excludes the maximum, so the roll is 0 to 5. After
					// the +1 below it can reach 6.
					int	iRandom	= Random.Range(0, 6);
					XTrace4.XTRACEX("Powerups", m_sXTPrefix, "Random="+iRandom+" iNPowerUpsActivated="+iNPowerUpsInScene);
					//	Evitar repetidos
					if (iRandom == iPrevPowerUpPicked)
						iRandom += 1;
					// Rolls above N+1 leave the slot empty. For example, with N = 3 (CoinMagnet,
					// MessageMagnet, Missile from bitfield 19 at health 90), rolls 5 and 6 hide
					// the slot, while a roll of 4 maps to 4 % 3 = 1, which is MessageMagnet.
					if (iRandom > iNPowerUpsInScene + 1) 
					{	//	Apagar el powerup actual (no ha tocado ns powerup)
						powerUpGameObject.SetActive(false);
					}
					else
					{	//[0..N-1]
						XTrace4.XTRACEX("Powerups", m_sXTPrefix, "Number of powerUp=" + iRandom);
						// The stored previous value is this reduced slot index, and it is compared
						// with the next raw roll.
						iRandom = Mathf.Min((int)PowerUpList.PowerUp_Size-1, iRandom % iNPowerUpsInScene);
						//	Para evitar 2 repetidos consecutivos
						iPrevPowerUpPicked = iRandom;

						PowerUpList iSelPowerUp = powerUps[iRandom];
						int	iNModel = (int)iSelPowerUp;

						XTrace4.XTRACEF("Powerups", m_sXTPrefix, "#:(2) Number of powerUp={0} iNModel={1}", iRandom, iNModel);
						// The prefab is cloned and takes over the placeholder's parent, local
						// transform and tag, so it sits exactly where the placeholder was.
						GameObject newPowerUp	=	Instantiate(this.powerUpModels[iNModel] as GameObject);	//	Instantiate model prefab

						newPowerUp.transform.parent = powerUpGameObject.transform.parent;

						newPowerUp.transform.localPosition = powerUpGameObject.transform.localPosition;
						newPowerUp.transform.localRotation = powerUpGameObject.transform.localRotation;
						newPowerUp.transform.localScale = powerUpGameObject.transform.localScale;
						// The name is set to the enum name, such as "PowerUp_Missile", which is
						// the string ActivatePowerUp compares against.
						newPowerUp.name = iSelPowerUp.ToString();
						newPowerUp.tag = powerUpGameObject.tag;

						// Destroy is deferred to the end of the frame, so the loop can keep
						// iterating the caller's array.
						Destroy(powerUpGameObject);
						XTrace4.XTRACEF("Powerups", m_sXTPrefix, "powerup name={0}", newPowerUp.name);
					}
				}
				else
				{
					XTrace4.XTRACEF("Powerups", m_sXTPrefix, "#?[{0}] is not 'Powerup'", powerUpGameObject.name);
				}
			}

		}

	}//	ChangePowerUpGameObjects(...)


	/// <summary>
	/// Only the missile and the two magnets have HUD icons. The life types and any other value
	/// return null.
	/// </summary>
	public	GameObject	GetUIPowerUpIconGameObject(PowerUpList powerUp)
	{
		GameObject	ret		= null;

		switch ( powerUp )
		{
		case PowerUpList.PowerUp_Missile:		ret = this.oUIPowerUpIconMissile;	break;
		case PowerUpList.PowerUp_CoinMagnet:	ret = this.oUIPowerUpIconCoinMagnet;break;
		case PowerUpList.PowerUp_MessageMagnet: ret = this.oUIPowerUpIconMessageMagnet; break;
		}

		return	ret;
	}
}
