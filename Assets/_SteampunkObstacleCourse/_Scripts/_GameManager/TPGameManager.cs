/*
 * Keeps the game's saved progress in one singleton: each level's best distance, messages and punk
 * items measured against five objectives, world unlocks, coins and punk coins with their running
 * totals, XP level, player selections, power-up unlocks and dialog state, all mirrored to
 * PlayerPrefs. Awake runs InitializeTPGameManager once per process. That sizes the five-entry
 * arrays, builds the dialog manager and then loads everything from PlayerPrefs. Each scene then
 * calls OnSceneLoad to reload prefs and rebind the interface controller and objective UI. During
 * play ManageObjectives takes the run's values, reports the first time an objective is met, saves,
 * and shows a modal message that pauses the interface until Update sees the effect finish.
 */
using UnityEngine;
using TPManagedDLL;

public class TPGameManager : Singleton<TPGameManager>
{
	/// <summary>
	/// Protected so other code cannot build a second manager with new; callers reach the manager
	/// through Instance.
	/// </summary>
	protected TPGameManager() {}
	
	/// <summary>
	/// Stays 0 until Wellcome runs in Awake. OnSceneLoad refuses to run while the instance still
	/// reads 0.
	/// </summary>
	private int m_iState=0;
	/// <summary>
	/// Static, so it spans every TPGameManager object in the process. A later Awake that passes the
	/// instance check still skips the whole setup once this is true.
	/// </summary>
	private static bool m_bInitialized=false;
	
	/// <summary>
	/// The Canvas child named "ObjectiveCompleteMessage", looked up again on every OnSceneLoad so
	/// it points at the current scene's UI.
	/// </summary>
	private GameObject m_oObjectiveCompleteMessage;
	/// <summary>
	/// Plays the objective-complete effect. Update polls CheckIfFinished on it to leave the
	/// eObjectiveComplete modal state.
	/// </summary>
	private UIObjectiveComplete m_oUIObjectiveComplete;

	public enum TPModalMessageType { eNone=0, eObjectiveComplete, eUIDialog };

	/// <summary>
	/// Anything other than eNone blocks ManageObjectives from reporting more objectives and keeps
	/// the interface controller paused.
	/// </summary>
	private TPModalMessageType m_eInModalScreenMessage=TPModalMessageType.eNone;
	/// <summary>
	/// Stores the new mode and pauses the interface controller for any mode other than eNone, or
	/// resumes it for eNone. When no controller is bound yet (before OnSceneLoad), only the mode
	/// changes.
	/// </summary>
	public static void SetInModalScreenMessage(TPModalMessageType eMode) 
	{
		XTrace4.XTRACEF(XTrace4.EVerbosity.VeryVerbose, "Game",m_sXTPrefix,"==SetInModalScreenMessage (current={0} new={1})",TPGameManager.Instance.m_eInModalScreenMessage.ToString(),eMode.ToString());
		TPGameManager.Instance.m_eInModalScreenMessage=eMode;
		// Pause interface controller
		if (TPGameManager.Instance.m_oInterfaceController!=null) {
			if (eMode!=TPModalMessageType.eNone) {
				TPGameManager.Instance.m_oInterfaceController.Pause(true,false);
			}
			else {
				TPGameManager.Instance.m_oInterfaceController.Pause(false,false);
			}
		}
		
	}
	public static bool IsInModalScreenMessage() {
		return TPGameManager.Instance.m_eInModalScreenMessage!=TPModalMessageType.eNone;
	}
	
	/// <summary>
	/// Each value is a bit position in m_iPowerUpsUnlockBitfield and the number in the "Powerup{n}"
	/// PlayerPrefs key. PowerUp_Size is the count (5) that ends the loops and is never unlocked.
	/// </summary>
	public enum PowerUpList {PowerUp_CoinMagnet, PowerUp_MessageMagnet, PowerUp_LesserLife, PowerUp_GreaterLife, PowerUp_Missile, PowerUp_Size}
	
	float m_fTestTimer=0;

	[HeaderAttribute("Objetivos Nivel 1")]
	public static int	iLevel1ObjectiveDistance=1000;
	public static int	iLevel1ObjectiveMessages=5;
	public static int	iLevel1ObjectivePunkItems=5;
	[HeaderAttribute("Objetivos Nivel 2")]
	public static int	iLevel2ObjectiveDistance=1500;
	public static int	iLevel2ObjectiveMessages=10;
	public static int	iLevel2ObjectivePunkItems=10;
	[HeaderAttribute("Objetivos Nivel 3")]
	public static int	iLevel3ObjectiveDistance=2000;
	public static int	iLevel3ObjectiveMessages=15;
	public static int	iLevel3ObjectivePunkItems=15;
	[HeaderAttribute("Objetivos Nivel 4")]
	public static int	iLevel4ObjectiveDistance=2500;
	public static int	iLevel4ObjectiveMessages=20;
	public static int	iLevel4ObjectivePunkItems=20;
	[HeaderAttribute("Objetivos Nivel 5")]
	public static int	iLevel5ObjectiveDistance=3000;
	public static int	iLevel5ObjectiveMessages=25;
	public static int	iLevel5ObjectivePunkItems=25;
	
	
	/// <summary>
	/// Bound in OnSceneLoad from the object tagged "GameController". SetInModalScreenMessage pauses
	/// and resumes it.
	/// </summary>
	private InterfaceController m_oInterfaceController;
	private const string m_sXTPrefix = "GameMngr";


	/// <summary>
	/// The next nine arrays each hold five entries indexed by level 0–4. The ints hold the best
	/// value per level, the bools whether that level's objective was met, and the objective arrays
	/// the targets.
	/// </summary>
	private int[] m_iLevelDistanceTraveled;
	private bool[] m_bLevelDistanceObjectiveAccomplished;
	private int[] m_iLevelObjectiveDistances;

	private int[] m_iLevelMessagesDelivered;
	private bool[] m_bLevelMessagesDeliveredObjectiveAccomplished;
	private int[] m_iLevelObjectiveMessages;

	private int[] m_iLevelPunkItemsGot;
	private bool[] m_bLevelPunkItemsGotObjectiveAccomplished;
	private int[] m_iLevelObjectivePunkItems;

	/// <summary>
	/// Is holds the current unlock state: world 0 always, world n once level n-1's punk items
	/// objective is met. Was holds whether that unlock was already recorded in PlayerPrefs under
	/// "World{n}Unlocked".
	/// </summary>
	private bool[] m_bIsWorldUnlocked;
	private bool[] m_bWasWorldUnlocked;

	/// <summary>
	/// Index 0–4 of the level being played. SetCurrentLevel and IsInSteampunkItemsMode reset it to
	/// 0 when it falls outside that range.
	/// </summary>
	private int m_iNCurrentLevel;
	/// <summary>
	/// Bit i is set when power-up i of PowerUpList is unlocked. For example, CoinMagnet (0) plus
	/// Missile (4) gives 1 | 16 = 17.
	/// </summary>
	private int m_iPowerUpsUnlockBitfield;
	/// <summary>
	/// At load this is expected to equal m_iPlayerTotalCoinsGained minus m_iPlayerTotalCoinsSpent;
	/// LoadGamePlayerPrefs logs an error when it does not.
	/// </summary>
	private int m_iPlayerCurrentCoins;
	private int m_iPlayerCurrentCoinsPunk;
	//Player estatisticas
	//Coins/CoinsA
	private int m_iPlayerTotalCoinsGained;
	private int m_iPlayerTotalCoinsSpent;
	//CoinsPunk/TkCollected
	private int m_iPlayerTotalCoinsPunkGained;
	private int m_iPlayerTotalCoinsPunkSpent;
	//XPLevel/Level
	private int m_iPlayerXPLevel;

	//PlayerObejectsSelected
	private int m_iPlayerModelSelected;
	private int m_iPlayerVehicleSelected;
	
	private TPGameDialogManager m_oDialogManager;
	
	public enum TPSceneDesiredPanel { eNone=0, eDefault, eShop, eWorldMap };
	/// <summary>
	/// Set by EndGame and read back through GetSceneDesiredPanel, so the next scene can pick which
	/// panel to open.
	/// </summary>
	private TPSceneDesiredPanel m_eDesiredNextPanel=TPSceneDesiredPanel.eDefault;

	string m_sNCurrentLevelName="Level Name";

	/// <summary>
	/// Marks the current Instance as initialized (m_iState=1), then reports whether this object is
	/// that instance. A duplicate manager gets false and an error trace.
	/// </summary>
	public bool Wellcome()
	{
		TPGameManager.Instance.m_iState=1;
		if (TPGameManager.Instance!=this) {
			XTrace4.XTRACEX(XTrace4.EVerbosity.Error,"Game", m_sXTPrefix,"TPGameManager is not the instance "+base.name+" "+this.ToString()+" "+TPGameManager.Instance.ToString());
			return false;
		}
		return true;
	}

	void Awake()
	{
		// A duplicate manager stops here, so only the real instance loads prefs and texts.
		if (Wellcome()==false) return;
		XTrace4.XTRACEF("Game",m_sXTPrefix,"#>>>>>>>>>>>> TPGameManager::Awake Initialized={0}",m_bInitialized.ToString());
		if (m_bInitialized) {
			XTrace4.XTRACEX("Game",m_sXTPrefix,"Already initialized");
			return;
		}
		m_bInitialized=true;

		// Gathers the per-level statics in level order, so index 0 holds level 1's targets.
		int[] iObjectiveDistances=new int[]{iLevel1ObjectiveDistance,iLevel2ObjectiveDistance,iLevel3ObjectiveDistance,iLevel4ObjectiveDistance,iLevel5ObjectiveDistance};
		int[] iObjectiveMessages=new int[]{iLevel1ObjectiveMessages,iLevel2ObjectiveMessages,iLevel3ObjectiveMessages,iLevel4ObjectiveMessages,iLevel5ObjectiveMessages};
		int[] iObjectivePunkItems=new int[]{iLevel1ObjectivePunkItems,iLevel2ObjectivePunkItems,iLevel3ObjectivePunkItems,iLevel4ObjectivePunkItems,iLevel5ObjectivePunkItems};
		InitializeTPGameManager(iObjectiveDistances,iObjectiveMessages,iObjectivePunkItems);

		// Idioma segun el sistema
		if (Application.systemLanguage==SystemLanguage.Spanish) {
			PMLocTextManager.SetCurrentLanguage(PMLocTextManager.Lang.eSpanish);
		}
		else {
			PMLocTextManager.SetCurrentLanguage(PMLocTextManager.Lang.eEnglish);
		}

		PMLocTextManager.LoadLocalizedTextFile("GameTexts/LocTextsGlobal");
		PMLocTextManager.LoadLocalizedTextFile("GameTexts/LocTextsGameTexts2");
		PMLocTextManager.LoadLocalizedTextFile("GameTexts/LocTextsDialogs");
		PMLocTextManager.LoadLocalizedTextFile("GameTexts/LocTextsRyanaLetters");
		PMLocTextManager.LoadLocalizedTextFile("GameTexts/LocTextsShop");
		PMLocTextManager.LoadLocalizedTextFile("GameTexts/LocTextsHistory");

		// Creates the sound object from Resources only when the scene has none. DontDestroyOnLoad
		// keeps it alive across scene loads.
		if (FindObjectOfType<GameSounds>()==null) {
			GameSounds oGameSounds=Instantiate<GameSounds>(Resources.Load<GameSounds>("System/GameSounds"));
			DontDestroyOnLoad(oGameSounds);
		}
	}

	void Start()
	{
		// Starts each run with no modal message, so ManageObjectives can report objectives from
		// the first frame.
		m_eInModalScreenMessage=TPModalMessageType.eNone;
	}
	
	/// <summary>
	/// Each argument array must hold at least five entries, since the first five are copied by
	/// level index. The objective arrays are filled before LoadGamePlayerPrefs runs, because that
	/// load compares saved values against them. The dialog manager is created before the load too,
	/// because the load hands it the saved dialog state.
	/// </summary>
	public static void InitializeTPGameManager(int[] iLevelObjectiveDistances, int[] iLevelObjectiveMessages, int[] iLevelObjectivePunkItems) 
	{
		XTrace4.XTRACEX("Game",m_sXTPrefix,"#>InitializeTPGameManager");	
		// System
		XTrace4.XTRACEX("Game",m_sXTPrefix,System.Environment.OSVersion.ToString());
		PMLocTextManager.Instance.Wellcome();
		
		PMLocTextManager.InitializeLocTextManager();

		TPGameManager.Instance.m_iLevelObjectiveDistances=new int[5];
		TPGameManager.Instance.m_iLevelObjectiveMessages=new int[5];
		TPGameManager.Instance.m_iLevelObjectivePunkItems=new int[5];
		// Copies the values rather than keeping the caller's arrays, so later edits to those
		// arrays do not change the targets.
		for (int iWorld=0;iWorld<5;iWorld++)
		{
			TPGameManager.Instance.m_iLevelObjectiveDistances[iWorld]=iLevelObjectiveDistances[iWorld];
			TPGameManager.Instance.m_iLevelObjectiveMessages[iWorld]=iLevelObjectiveMessages[iWorld];
			TPGameManager.Instance.m_iLevelObjectivePunkItems[iWorld]=iLevelObjectivePunkItems[iWorld];
		}

		// Fresh zeroed arrays. LoadGamePlayerPrefs refills them right after, so any in-memory
		// progress is replaced by what PlayerPrefs holds.
		TPGameManager.Instance.m_iLevelDistanceTraveled=new int[5];
		TPGameManager.Instance.m_bLevelDistanceObjectiveAccomplished=new bool[5];
		TPGameManager.Instance.m_iLevelMessagesDelivered=new int[5];
		TPGameManager.Instance.m_bLevelMessagesDeliveredObjectiveAccomplished=new bool[5];
		TPGameManager.Instance.m_iLevelPunkItemsGot=new int[5];
		TPGameManager.Instance.m_bLevelPunkItemsGotObjectiveAccomplished=new bool[5];
		TPGameManager.Instance.m_bIsWorldUnlocked=new bool[5];
		TPGameManager.Instance.m_bWasWorldUnlocked=new bool[5];


		// Create UI Dialog manager
		TPGameManager.Instance.m_oDialogManager=new TPGameDialogManager();
		TPGameManager.Instance.m_oDialogManager.InitializeDialogManager();
		
		TPGameManager.Instance.LoadGamePlayerPrefs();
	}
	
	/// <summary>
	/// Rebuilds every in-memory value from PlayerPrefs, recomputing the accomplished flags instead
	/// of storing them. Example: level 0 target 1000 and a saved LevelDistanceTraveled0 of 1200
	/// gives distance accomplished = true. A missing key reads as 0, which meets a target only if
	/// that target is 0 or less.
	/// </summary>
	private void LoadGamePlayerPrefs() 
	{
		XTrace4.XTRACEX(XTrace4.EVerbosity.VeryVerbose,"Game", m_sXTPrefix,"##>>>>>>>>>> LoadGamePlayerPrefs");
		
		for (int iLevel=0;iLevel<5;iLevel++)
		{
			m_iLevelDistanceTraveled[iLevel]=PlayerPrefs.GetInt("LevelDistanceTraveled"+iLevel);
			m_bLevelDistanceObjectiveAccomplished[iLevel]=(m_iLevelDistanceTraveled[iLevel]>=GetLevelObjectiveDistance(iLevel));

			m_iLevelMessagesDelivered[iLevel]=PlayerPrefs.GetInt("LevelMessagesDelivered"+iLevel);
			m_bLevelMessagesDeliveredObjectiveAccomplished[iLevel]=(m_iLevelMessagesDelivered[iLevel]>=GetLevelObjectiveMessages(iLevel));

			m_iLevelPunkItemsGot[iLevel]=PlayerPrefs.GetInt("LevelPunkItemsGot"+iLevel);
			m_bLevelPunkItemsGotObjectiveAccomplished[iLevel]=(m_iLevelPunkItemsGot[iLevel]>=GetLevelObjectivePunkItems(iLevel));
			XTrace4.XTRACEX("Game",m_sXTPrefix,"#<Level "+iLevel);
			XTrace4.XTRACEX("Game",m_sXTPrefix,"    DistTrav="+m_iLevelDistanceTraveled[iLevel]+" Obj="+m_bLevelDistanceObjectiveAccomplished[iLevel]);
			XTrace4.XTRACEX("Game",m_sXTPrefix,"    MessSent="+m_iLevelMessagesDelivered[iLevel]+" Obj="+m_bLevelMessagesDeliveredObjectiveAccomplished[iLevel]);
			XTrace4.XTRACEX("Game",m_sXTPrefix,"    PunkGot ="+m_iLevelPunkItemsGot[iLevel]+" Obj="+m_bLevelPunkItemsGotObjectiveAccomplished[iLevel]);
		}
		// Cargar datos unlockeado
		//Segun definicion del input, world 0 esta automaticamente unlocked
		m_bWasWorldUnlocked[0]=true;
		m_bIsWorldUnlocked[0]=true;
		for (int iWorld=1;iWorld<5;iWorld++)
		{
			// Was is read before the key is written below, so on this load it reflects the state
			// saved earlier. A world unlocked now only reads as Was on the next load, unless
			// SetWorldWasUnlocked runs first.
			m_bWasWorldUnlocked[iWorld]=(PlayerPrefs.GetInt("World"+iWorld+"Unlocked")!=0);
			// Example: level 0's punk items met (5 of 5) makes world 1 unlocked; world 2 stays
			// locked until level 1's punk items reach 10.
			m_bIsWorldUnlocked[iWorld]=m_bLevelPunkItemsGotObjectiveAccomplished[iWorld-1];
			XTrace4.XTRACEX("Game",m_sXTPrefix,"LoadGamePlayerPrefs => World"+iWorld+" WasUnlocked="+m_bWasWorldUnlocked[iWorld]+" IsUnlocked="+m_bIsWorldUnlocked[iWorld]);
			if (m_bIsWorldUnlocked[iWorld]==true) {
				XTrace4.XTRACEX("Game",m_sXTPrefix,"LoadGamePlayerPrefs => World"+iWorld+" Unlocked");
				PlayerPrefs.SetInt("World"+iWorld+"Unlocked",1);
			} // Unlock world
		}
			
		// PowerUps
		m_iPowerUpsUnlockBitfield=0; //inicializar a cero para cuando estemos en shop, sigamos cargando correctamente de playerprefs
		SetUnlockedPowerUpsBitfield();

		// Player current coins
		m_iPlayerCurrentCoins=PlayerPrefs.GetInt("iCurrentCoins",0);
		m_iPlayerTotalCoinsGained=PlayerPrefs.GetInt("iTotalCoinsGained",0); // Para hacer mas facil el debug
		m_iPlayerTotalCoinsSpent=PlayerPrefs.GetInt("iTotalCoinsSpent",0); // Para hacer mas facil el debug
		XTrace4.XTRACEF("Game",m_sXTPrefix,"currentCoins ={0} totalCoinsGained={1} totalCoinsSpent={2}",m_iPlayerCurrentCoins,m_iPlayerTotalCoinsGained,m_iPlayerTotalCoinsSpent);

		// A consistency check only: a mismatch is logged, but the loaded values are kept as they
		// are.
		if (m_iPlayerCurrentCoins!=(m_iPlayerTotalCoinsGained-m_iPlayerTotalCoinsSpent)) {
			XTrace4.XTRACEX(XTrace4.EVerbosity.Error,"Game",m_sXTPrefix,"#!LoadGamePlayerPrefs() iPlayerCurrentCoins!=iPlayerTotalCoinsGained-iPlayerTotalCoinsSpent");
		}
		// Player current coins punk
		m_iPlayerCurrentCoinsPunk=PlayerPrefs.GetInt("iCurrentCoinsPunk",0);
		m_iPlayerTotalCoinsPunkGained=PlayerPrefs.GetInt("iTotalCoinsPunkGained",0); // Para hacer mas facil el debug
		m_iPlayerTotalCoinsPunkSpent=PlayerPrefs.GetInt("iTotalCoinsPunkSpent",0); // Para hacer mas facil el debug
		XTrace4.XTRACEF("Game",m_sXTPrefix,"currentCoinsPunk ={0} totalCoinsPunkGained={1} totalCoinsPunkSpent={2}",m_iPlayerCurrentCoinsPunk,m_iPlayerTotalCoinsPunkGained,m_iPlayerTotalCoinsPunkSpent);

		if (m_iPlayerCurrentCoinsPunk!=(m_iPlayerTotalCoinsPunkGained-m_iPlayerTotalCoinsPunkSpent)) {
			XTrace4.XTRACEX(XTrace4.EVerbosity.Error,"Game",m_sXTPrefix,"#!LoadGamePlayerPrefs() m_iPlayerCurrentCoinsPunk!=m_iPlayerTotalCoinsPunkGained-m_iPlayerTotalCoinsPunkSpent");
		}

		// Player XP Level
		m_iPlayerXPLevel=PlayerPrefs.GetInt("iPlayerXPLevel",0);
		XTrace4.XTRACEF("Game",m_sXTPrefix,"PlayerXPLevel={0}",m_iPlayerXPLevel);

		// Player Selections
		m_iPlayerModelSelected=PlayerPrefs.GetInt("PlayerModelSelected",0);
		m_iPlayerVehicleSelected=PlayerPrefs.GetInt("PlayerVehicleSelected",0);

		// Dlg configuration
		m_oDialogManager.SetDialogState(PlayerPrefs.GetInt("iDialogState",0));
		
		XTrace4.XTRACEX(XTrace4.EVerbosity.VeryVerbose,"Game", m_sXTPrefix,"#><<<<<<<<<<< LoadGamePlayerPrefs");
	}
	
	
	/// <summary>
	/// Reloads all saved data into the instance. It returns true in every case, so OnSceneLoad
	/// always goes on to bind scene objects.
	/// </summary>
	public static bool OnSceneLoad2()
	{
		XTrace4.XTRACEX(XTrace4.EVerbosity.VeryVerbose,"Game", m_sXTPrefix,"#>> OnSceneLoad2()");
		TPGameManager.Instance.LoadGamePlayerPrefs();
		return true;
	}
	
	
	/// <summary>
	/// Call once per scene, after Awake. It reloads progress and binds this scene's interface
	/// controller and objective UI. The scene must contain an object tagged "GameController" with
	/// an InterfaceController, and a "Canvas" with an "ObjectiveCompleteMessage" child holding a
	/// UIObjectiveComplete.
	/// </summary>
	public bool OnSceneLoad() 
	{
		XTrace4.XTRACEX(XTrace4.EVerbosity.VeryVerbose,"Game", m_sXTPrefix,"::>>>> OnSceneLoad()");
		
		// Check if not initialized
		if (TPGameManager.Instance.m_iState==0) 
		{
			XTrace4.XTRACEX(XTrace4.EVerbosity.Error,"Game", m_sXTPrefix,"TPGameManager.OnSceneLoad m_iState=0 "+base.name+" "+this.ToString()+" "+TPGameManager.Instance.ToString());
			return false;
		}
		
		if (Wellcome()==false) return false;
		
		bool brvOk=OnSceneLoad2();
		
		if (brvOk==true)
		{
			// Search for tag && name
			m_oInterfaceController = GameObject.FindGameObjectWithTag("GameController").GetComponent<InterfaceController>();
			GameObject goCanvas=GameObject.Find("Canvas");
			m_oObjectiveCompleteMessage=PMUtils.FindObjectInChildren(goCanvas, "ObjectiveCompleteMessage", false, false);
			m_oUIObjectiveComplete=m_oObjectiveCompleteMessage.GetComponent<UIObjectiveComplete>(); 
			// Runs after the controller is bound, so the eNone reset also resumes the new scene's
			// interface controller.
			SetInModalScreenMessage(TPModalMessageType.eNone);
			
			m_fTestTimer=0;
		}
			
		return (brvOk);
	}
	
	
	/// <summary>
	/// Writes every level's best distance, messages and punk items to PlayerPrefs, then records
	/// which panel the next scene should open.
	/// </summary>
	public static void EndGame(TPSceneDesiredPanel eDesiredNextPanel) {
		XTrace4.XTRACEF("Game", m_sXTPrefix,"TPGameManager::EndGame {0}",eDesiredNextPanel.ToString());

		for (int iLevel=0;iLevel<5;iLevel++)
		{
			PlayerPrefs.SetInt("LevelDistanceTraveled"+iLevel, TPGameManager.Instance.m_iLevelDistanceTraveled[iLevel]);
			PlayerPrefs.SetInt("LevelMessagesDelivered"+iLevel, TPGameManager.Instance.m_iLevelMessagesDelivered[iLevel]);
			PlayerPrefs.SetInt("LevelPunkItemsGot"+iLevel, TPGameManager.Instance.m_iLevelPunkItemsGot[iLevel]);
		}
		
		TPGameManager.Instance.m_eDesiredNextPanel = eDesiredNextPanel;
	}
	
	/// <summary>
	/// Hands the exit to the GameController on the tagged object. When that object has no
	/// GameController component, the exit only logs an error.
	/// </summary>
	public static void ExitCurrentLevel(TPSceneDesiredPanel eDesiredNextPanel) {
		XTrace4.XTRACEF("Game", m_sXTPrefix,"TPGameManager::ExitCurrentLevel {0}",eDesiredNextPanel.ToString());

		GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		if (gameController != null) {
			gameController.ExitCurrentLevel(eDesiredNextPanel);
		}
		else {
			XTrace4.XTRACEF(XTrace4.EVerbosity.Error,m_sXTPrefix,"#!ERROR: ExitCurrentLevel {0} without GameController",eDesiredNextPanel.ToString());
		}
	}
	
	public static TPSceneDesiredPanel GetSceneDesiredPanel() 
	{
		return (TPGameManager.Instance.m_eDesiredNextPanel);
	}
		
	/// <summary>
	/// Out-of-range indices fall back to level 0. The name is replaced only when longer than one
	/// character, so an empty or one-letter name keeps the previous name.
	/// </summary>
	public static void SetCurrentLevel(int iNCurrentLevel, string sLevelName) {
		if (iNCurrentLevel<0 || iNCurrentLevel>4) {
			XTrace4.XTRACEX(XTrace4.EVerbosity.Error,"Game", m_sXTPrefix,"#!ERROR: (SetCurrentLevel) el nivel debe estar entre 0 y 4: "+iNCurrentLevel);
			iNCurrentLevel=0;
		}
		TPGameManager.Instance.m_iNCurrentLevel=iNCurrentLevel;
		if (sLevelName.Length>1) {
			TPGameManager.Instance.m_sNCurrentLevelName=string.Copy(sLevelName);
		}
	}
	public static int GetCurrentLevelNumber() 
	{
		return TPGameManager.Instance.m_iNCurrentLevel;
	}
	
	/// <summary>
	/// True once both the distance and messages objectives of the current level are met, which
	/// leaves the punk items objective. It also resets an out-of-range current level to 0 before
	/// indexing.
	/// </summary>
	public static bool IsInSteampunkItemsMode() {
		if (TPGameManager.Instance.m_iNCurrentLevel<0 || TPGameManager.Instance.m_iNCurrentLevel>4) {
			XTrace4.XTRACEX(XTrace4.EVerbosity.Error,"Game",m_sXTPrefix,"#!ERROR: el nivel debe estar entre 0 y 4: "+TPGameManager.Instance.m_iNCurrentLevel);
			TPGameManager.Instance.m_iNCurrentLevel=0;
		}


		return (TPGameManager.Instance.m_bLevelDistanceObjectiveAccomplished[TPGameManager.Instance.m_iNCurrentLevel] && TPGameManager.Instance.m_bLevelMessagesDeliveredObjectiveAccomplished[TPGameManager.Instance.m_iNCurrentLevel]);
	}
	
	/// <summary>
	/// Keeps the best value per stat for the current level. Example: stored distance 800 with a run
	/// value of 650 stays 800, while 1200 replaces it.
	/// </summary>
	public static void SetLevelValues(int iCurrentDistance, int iCurrentDeliveredMessages, int iCurrentSpecialPunkItems) 
	{
		TPGameManager.Instance.m_iLevelDistanceTraveled[TPGameManager.Instance.m_iNCurrentLevel]=Mathf.Max(TPGameManager.Instance.m_iLevelDistanceTraveled[TPGameManager.Instance.m_iNCurrentLevel],iCurrentDistance);
		TPGameManager.Instance.m_iLevelMessagesDelivered[TPGameManager.Instance.m_iNCurrentLevel]=Mathf.Max(TPGameManager.Instance.m_iLevelMessagesDelivered[TPGameManager.Instance.m_iNCurrentLevel],iCurrentDeliveredMessages);

		TPGameManager.Instance.m_iLevelPunkItemsGot[TPGameManager.Instance.m_iNCurrentLevel]=Mathf.Max(TPGameManager.Instance.m_iLevelPunkItemsGot[TPGameManager.Instance.m_iNCurrentLevel],iCurrentSpecialPunkItems);
	}
	/// <summary>
	/// Saves the new distance, then all current values, and enters the eObjectiveComplete modal so
	/// the interface pauses. It then starts effect 0 with the localized text formatted with the
	/// current level's target.
	/// </summary>
	public static void DistanceObjectiveAccomplished()
	{
		PlayerPrefs.SetInt("LevelDistanceTraveled"+TPGameManager.Instance.m_iNCurrentLevel, TPGameManager.Instance.m_iLevelDistanceTraveled[TPGameManager.Instance.m_iNCurrentLevel]);
		UpdateCurrentValues();
		SetInModalScreenMessage(TPModalMessageType.eObjectiveComplete);
		string locText = PMLocTextManager.GetLocalizedText("ObjectiveDistanceAccomplished");
		string strText=string.Format(locText,GetLevelObjectiveDistance(-1));
		TPGameManager.Instance.m_oUIObjectiveComplete.StartObjectiveCompleteFX(0,strText);
	}
	
	/// <summary>
	/// Same sequence as the distance case, using messages, the messages text key and effect index
	/// 1.
	/// </summary>
	public static void MessagesObjectiveAccomplished() {
		PlayerPrefs.SetInt("LevelMessagesDelivered"+TPGameManager.Instance.m_iNCurrentLevel, TPGameManager.Instance.m_iLevelMessagesDelivered[TPGameManager.Instance.m_iNCurrentLevel]);
		UpdateCurrentValues();

		SetInModalScreenMessage(TPModalMessageType.eObjectiveComplete);
		string locText = PMLocTextManager.GetLocalizedText("ObjectiveMessagesAccomplished");
		string strText=string.Format(locText,GetLevelObjectiveMessages(-1));
		TPGameManager.Instance.m_oUIObjectiveComplete.StartObjectiveCompleteFX(1,strText);
	}
	
	/// <summary>
	/// Same sequence as the distance case, using punk items, the punk items text key and effect
	/// index 2.
	/// </summary>
	public static void PunkItemsObjectiveAccomplished() {
		PlayerPrefs.SetInt("LevelPunkItemsGot"+TPGameManager.Instance.m_iNCurrentLevel, TPGameManager.Instance.m_iLevelPunkItemsGot[TPGameManager.Instance.m_iNCurrentLevel]);
		UpdateCurrentValues();
		SetInModalScreenMessage(TPModalMessageType.eObjectiveComplete);
		string locText = PMLocTextManager.GetLocalizedText("ObjectivePunkItemsAccomplished");
		string strText=string.Format(locText,GetLevelObjectivePunkItems(-1));
		TPGameManager.Instance.m_oUIObjectiveComplete.StartObjectiveCompleteFX(2,strText);
	}
	
	/// <summary>
	/// The per-level value keeps the best, while the "totalDistance" PlayerPrefs key adds iDistance
	/// on every call, whatever the best is.
	/// </summary>
	public static void SetCurrentLevelDistanceTraveled(int iDistance) 
	{
		TPGameManager.Instance.m_iLevelDistanceTraveled[TPGameManager.Instance.m_iNCurrentLevel]=Mathf.Max(TPGameManager.Instance.m_iLevelDistanceTraveled[TPGameManager.Instance.m_iNCurrentLevel],iDistance);
		int distanceTraveled =  PlayerPrefs.GetInt("totalDistance",0) + iDistance;
		PlayerPrefs.SetInt("totalDistance", distanceTraveled);
	}
	
	/// <summary>
	/// Returns true only on the call where the objective first becomes met; once the flag is set it
	/// returns false. That lets ManageObjectives announce each objective once. -1 means the current
	/// level, and only -1 or 0–4 index the five-entry arrays.
	/// </summary>
	public static bool CheckIfDistanceObjectiveIsAchieved(int iNLevel) 
	{
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		if (TPGameManager.Instance.m_bLevelDistanceObjectiveAccomplished[iLevel]) return false;
		TPGameManager.Instance.m_bLevelDistanceObjectiveAccomplished[iLevel]=(TPGameManager.Instance.m_iLevelDistanceTraveled[iLevel]>=GetLevelObjectiveDistance(iLevel));
		return TPGameManager.Instance.m_bLevelDistanceObjectiveAccomplished[iLevel];
	}
	/// <summary>
	/// Reads the stored flag without recomputing it. -1 means the current level.
	/// </summary>
	public static bool IsDistanceObjectiveAccomplished(int iNLevel) 
	{
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		return TPGameManager.Instance.m_bLevelDistanceObjectiveAccomplished[iLevel];
	}
	
	/// <summary>
	/// Same first-time-only rule as the distance check, applied to delivered messages.
	/// </summary>
	public static bool CheckIfMessagesObjectiveIsAchieved(int iNLevel, bool bTrace=false) 
	{
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		if (TPGameManager.Instance.m_bLevelMessagesDeliveredObjectiveAccomplished[iLevel]) return false;
		TPGameManager.Instance.m_bLevelMessagesDeliveredObjectiveAccomplished[iLevel]=(TPGameManager.Instance.m_iLevelMessagesDelivered[iLevel]>=GetLevelObjectiveMessages(iLevel));
		return TPGameManager.Instance.m_bLevelMessagesDeliveredObjectiveAccomplished[iLevel];
	}
	public static bool IsMessagesObjectiveAccomplished(int iNLevel) 
	{
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		return TPGameManager.Instance.m_bLevelMessagesDeliveredObjectiveAccomplished[iLevel];
	}
	
	/// <summary>
	/// Besides setting the flag, it copies the result into the next world's unlock state, so
	/// meeting level 2's punk items unlocks world 3 in memory. Level 4 has no next world to unlock.
	/// </summary>
	public static bool CheckIfPunkItemsObjectiveIsAchieved(int iNLevel) {
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		if (TPGameManager.Instance.m_bLevelPunkItemsGotObjectiveAccomplished[iLevel]) return false;
		TPGameManager.Instance.m_bLevelPunkItemsGotObjectiveAccomplished[iLevel]=(TPGameManager.Instance.m_iLevelPunkItemsGot[iLevel]>=GetLevelObjectivePunkItems(iLevel));
		if (iLevel<4) {
			TPGameManager.Instance.m_bIsWorldUnlocked[iLevel+1]=TPGameManager.Instance.m_bLevelPunkItemsGotObjectiveAccomplished[iLevel];
		}
		return TPGameManager.Instance.m_bLevelPunkItemsGotObjectiveAccomplished[iLevel];
		
	}
	public static bool IsPunkItemsObjectiveAccomplished(int iNLevel) 
	{
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		return TPGameManager.Instance.m_bLevelPunkItemsGotObjectiveAccomplished[iLevel];
	}

	/// <summary>
	/// Like the distance setter: the level keeps its best count, while "totalMessages" in
	/// PlayerPrefs accumulates every value passed in.
	/// </summary>
	public static void SetCurrentLevelMessagesDelivered(int iNDeliveredMessages) 
	{
		TPGameManager.Instance.m_iLevelMessagesDelivered[TPGameManager.Instance.m_iNCurrentLevel]=Mathf.Max(TPGameManager.Instance.m_iLevelMessagesDelivered[TPGameManager.Instance.m_iNCurrentLevel],iNDeliveredMessages);
		int messageQuantity = PlayerPrefs.GetInt("totalMessages",0) + iNDeliveredMessages;
		PlayerPrefs.SetInt("totalMessages", messageQuantity);
	}

	public static void SetCurrentLevelPunkItemsGot(int iNPunkItems) 
	{
		TPGameManager.Instance.m_iLevelPunkItemsGot[TPGameManager.Instance.m_iNCurrentLevel]=Mathf.Max(TPGameManager.Instance.m_iLevelPunkItemsGot[TPGameManager.Instance.m_iNCurrentLevel],iNPunkItems);
	}
	
	/// <summary>
	/// -1 means the current level. Only -1 or 0–4 are valid indices here.
	/// </summary>
	public static int GetLevelDistanceTraveled(int iNLevel) {
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		return TPGameManager.Instance.m_iLevelDistanceTraveled[iLevel];
	}
	
	public static int GetLevelMessagesDelivered(int iNLevel=-1) {
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		return TPGameManager.Instance.m_iLevelMessagesDelivered[iLevel];
	}
	
	public static int GetLevelPunkItemsGot(int iNLevel=-1) {
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		return TPGameManager.Instance.m_iLevelPunkItemsGot[iLevel];
	}

	/// <summary>
	/// Indices outside 0–4 after resolving -1 log an error and return 1000 instead of reading the
	/// array.
	/// </summary>
	public static int GetLevelObjectiveDistance(int iNLevel=-1) 
	{
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		if (iLevel>=0 && iLevel<5) {
			return (TPGameManager.Instance.m_iLevelObjectiveDistances[iLevel]);
		}
		Debug.LogError("GetLevelObjectiveDistance "+iLevel+" (outOfRange)");
		return 1000;		
	}
	public static int GetLevelObjectiveMessages(int iNLevel) 
	{
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		if (iLevel>=0 && iLevel<5) {
			return (TPGameManager.Instance.m_iLevelObjectiveMessages[iLevel]);
		}
		Debug.LogError("GetLevelObjectiveMessages "+iLevel+" (outOfRange)");
		return 1000;		
	}
	public static int GetLevelObjectivePunkItems(int iNLevel) 
	{
		int iLevel=(iNLevel==-1?TPGameManager.Instance.m_iNCurrentLevel:iNLevel);
		if (iLevel>=0 && iLevel<5) {
			return (TPGameManager.Instance.m_iLevelObjectivePunkItems[iLevel]);
		}
		Debug.LogError("GetLevelObjectivePunkItems "+iLevel+" (outOfRange)");
		return 1000;
	}

	/// <summary>
	/// Call with the run's current values. Progress is always recorded, but objectives are checked
	/// only when no modal message is showing. At most one objective is announced per call, in the
	/// order distance, messages, punk items. Only the punk items completion returns true, after
	/// stopping all sounds and starting the end-of-level dialog.
	/// </summary>
	public static bool ManageObjectives(int iCurrentDistanceTraveled,int iCurrentMessagesDelivered, int iCurrentSpecialPunkItemsGot) {
		SetLevelValues(iCurrentDistanceTraveled,iCurrentMessagesDelivered,iCurrentSpecialPunkItemsGot);

		if (TPGameManager.Instance.m_eInModalScreenMessage==TPModalMessageType.eNone) {
			if (CheckIfDistanceObjectiveIsAchieved(-1)) {
				DistanceObjectiveAccomplished();
			}
			else if (CheckIfMessagesObjectiveIsAchieved(-1)) {
				MessagesObjectiveAccomplished();
			}
			else if (CheckIfPunkItemsObjectiveIsAchieved(-1)) {
				PunkItemsObjectiveAccomplished();
				// Parar los sonidos
				SoundSourceManager.Instance.StopAllSounds();
				// Start of world dialog
				BeginEndOfLevelDialog();
				return true;
			}
		}
		return false;
	}
	
	
	
	public static int GetPlayerCurrentCoins() 
	{ 
		return TPGameManager.Instance.m_iPlayerCurrentCoins;
	}

	/// <summary>
	/// Raises both the balance and the gained total, keeping current = gained - spent. Nothing is
	/// written to PlayerPrefs until UpdatePlayerCoins runs.
	/// </summary>
	public static int GainPlayerCurrentCoins(int iNNewCoins=1) 
	{
		TPGameManager.Instance.m_iPlayerCurrentCoins+=iNNewCoins;
		TPGameManager.Instance.m_iPlayerTotalCoinsGained+=iNNewCoins; //Only for debugging 
		return TPGameManager.Instance.m_iPlayerCurrentCoins;
	}

	/// <summary>
	/// Spends only when the balance covers the cost. Example: a balance of 30 and a cost of 50
	/// leaves 30 and returns 30, so callers compare the result to tell whether the purchase
	/// happened.
	/// </summary>
	public static int SpendPlayerCurrentCoins(int iNCoinsToSpend) 
	{
		if (iNCoinsToSpend<=TPGameManager.Instance.m_iPlayerCurrentCoins) {
			TPGameManager.Instance.m_iPlayerCurrentCoins-=iNCoinsToSpend;
			TPGameManager.Instance.m_iPlayerTotalCoinsSpent+=iNCoinsToSpend; //Only for debugging 
		}
		return TPGameManager.Instance.m_iPlayerCurrentCoins;
	}
	
	
	/// <summary>
	/// Writes the balance and both totals together, so the consistency check in LoadGamePlayerPrefs
	/// matches on the next load.
	/// </summary>
	public static void UpdatePlayerCoins() 
	{
		PlayerPrefs.SetInt("iCurrentCoins",TPGameManager.Instance.m_iPlayerCurrentCoins);
		PlayerPrefs.SetInt("iTotalCoinsGained",TPGameManager.Instance.m_iPlayerTotalCoinsGained); // Solo para debuggear
		PlayerPrefs.SetInt("iTotalCoinsSpent",TPGameManager.Instance.m_iPlayerTotalCoinsSpent); // Solo para debuggear
		
	}

	public static int GetPlayerCurrentCoinsPunk() 
	{ 
		return TPGameManager.Instance.m_iPlayerCurrentCoinsPunk;
	}
	/// <summary>
	/// Punk-coin counterpart of GainPlayerCurrentCoins, with the same in-memory-only rule.
	/// </summary>
	public static int GainPlayerCurrentCoinsPunk(int iNNewCoinsPunk=1) 
	{
		TPGameManager.Instance.m_iPlayerCurrentCoinsPunk+=iNNewCoinsPunk;
		TPGameManager.Instance.m_iPlayerTotalCoinsPunkGained+=iNNewCoinsPunk; //Only for debugging 
		return TPGameManager.Instance.m_iPlayerCurrentCoinsPunk;
	}
	/// <summary>
	/// Same rule as SpendPlayerCurrentCoins: a cost above the balance leaves it unchanged.
	/// </summary>
	public static int SpendPlayerCurrentCoinsPunk(int iNCoinsToSpend) 
	{
		if (iNCoinsToSpend<=TPGameManager.Instance.m_iPlayerCurrentCoinsPunk) {
			TPGameManager.Instance.m_iPlayerCurrentCoinsPunk-=iNCoinsToSpend;
			TPGameManager.Instance.m_iPlayerTotalCoinsPunkSpent+=iNCoinsToSpend; //Only for debugging 
		}
		return TPGameManager.Instance.m_iPlayerCurrentCoinsPunk;
	}

	public static void UpdatePlayerCoinsPunk() 
	{
		PlayerPrefs.SetInt("iCurrentCoinsPunk",TPGameManager.Instance.m_iPlayerCurrentCoinsPunk);
		PlayerPrefs.SetInt("iTotalCoinsPunkGained",TPGameManager.Instance.m_iPlayerTotalCoinsPunkGained); // Solo para debuggear
		PlayerPrefs.SetInt("iTotalCoinsPunkSpent",TPGameManager.Instance.m_iPlayerTotalCoinsPunkSpent); // Solo para debuggear
	}
	
	public static int GetPlayerXPLevel() { return TPGameManager.Instance.m_iPlayerXPLevel;}
	/// <summary>
	/// Increments only while the level is 90 or below, so the highest level reached is 91. Any
	/// later call logs an error and returns the same value.
	/// </summary>
	public static int IncrementPlayerXPLevel() 
	{
		if (TPGameManager.Instance.m_iPlayerXPLevel>90) {
			XTrace4.XTRACEF(XTrace4.EVerbosity.Error,"Game", m_sXTPrefix,"#?IncrementPlayerXPLevel() PlayerXPLevel={0}",TPGameManager.Instance.m_iPlayerXPLevel);
		}
		else {
			TPGameManager.Instance.m_iPlayerXPLevel++;
		}
		return TPGameManager.Instance.m_iPlayerXPLevel;
	}	
	public static void UpdatePlayerXPLevel() 
	{
		PlayerPrefs.SetInt("iPlayerXPLevel",TPGameManager.Instance.m_iPlayerXPLevel);
	}	
	
	public static int GetPlayerModelSelected() {return TPGameManager.Instance.m_iPlayerModelSelected;}
	/// <summary>
	/// Stores the selection in memory and in PlayerPrefs at once.
	/// </summary>
	public static void UpdatePlayerModelSelected(int iPlayerModelSelected) {
		TPGameManager.Instance.m_iPlayerModelSelected=iPlayerModelSelected;
		PlayerPrefs.SetInt("PlayerModelSelected",iPlayerModelSelected);
	}

	public static int GetPlayerVehicleSelected() {return TPGameManager.Instance.m_iPlayerVehicleSelected;}
	public static void UpdatePlayerVehicleSelected(int iPlayerVehicleSelected) {
		TPGameManager.Instance.m_iPlayerVehicleSelected=iPlayerVehicleSelected;
		PlayerPrefs.SetInt("PlayerVehicleSelected",iPlayerVehicleSelected);
	}
	
	/// <summary>
	/// Persists coins, punk coins, XP and the current level's three stats. It is called whenever an
	/// objective is completed.
	/// </summary>
	public static void UpdateCurrentValues() {
		UpdatePlayerCoins();
		UpdatePlayerCoinsPunk();
		UpdatePlayerXPLevel();
		int iLevel=GetCurrentLevelNumber();
		XTrace4.XTRACEF("Game", m_sXTPrefix,"#>UpdateCurrentValues iLevel={0} iLevelDistanceTraveled={1} m_iLevelMessagesDelivered={2}",iLevel,TPGameManager.Instance.m_iLevelDistanceTraveled[iLevel],TPGameManager.Instance.m_iLevelMessagesDelivered[iLevel]);
		PlayerPrefs.SetInt("LevelDistanceTraveled"+iLevel, TPGameManager.Instance.m_iLevelDistanceTraveled[iLevel]);
		PlayerPrefs.SetInt("LevelMessagesDelivered"+iLevel, TPGameManager.Instance.m_iLevelMessagesDelivered[iLevel]);
		PlayerPrefs.SetInt("LevelPunkItemsGot"+iLevel, TPGameManager.Instance.m_iLevelPunkItemsGot[iLevel]);
	}
	
	/// <summary>
	/// The modal objective state ends once the effect reports it has finished, or when no effect
	/// component is bound; clearing it resumes the interface. The dialog manager is ticked every
	/// frame with unscaled time, so it keeps running while the game's time scale is changed.
	/// </summary>
	void Update () {
		if (TPGameManager.Instance!=this) return;
		if (m_eInModalScreenMessage==TPModalMessageType.eObjectiveComplete) {
			if (m_oUIObjectiveComplete==null || m_oUIObjectiveComplete.CheckIfFinished()) {
				SetInModalScreenMessage(TPModalMessageType.eNone);
			}
		}
		else if (m_eInModalScreenMessage==TPModalMessageType.eUIDialog) {
			
		}
			
		m_oDialogManager.DialogManagerUpdate(Time.unscaledTime);
	}
	

	/// <summary>
	/// -1 means the current level. Out-of-range worlds log an error and read as locked.
	/// </summary>
	public static bool IsWorldUnlocked(int iWorldID) 
	{
		int iWorld=(iWorldID==-1?TPGameManager.Instance.m_iNCurrentLevel:iWorldID);
		if (iWorld>=0 && iWorld<5) {
			return TPGameManager.Instance.m_bIsWorldUnlocked[iWorld];
		}
		XTrace4.XTRACEX(XTrace4.EVerbosity.Error,"Game", m_sXTPrefix,"#!ERROR IsWorldUnlocked "+iWorld+" (outOfRange)");
		return false;
	}

	public static bool WasWorldUnlocked(int iWorldID) 
	{
		int iWorld=(iWorldID==-1?TPGameManager.Instance.m_iNCurrentLevel:iWorldID);
		if (iWorld>=0 && iWorld<5) {
			return TPGameManager.Instance.m_bWasWorldUnlocked[iWorld];
		}
		XTrace4.XTRACEX(XTrace4.EVerbosity.Error,"Game", m_sXTPrefix,"#!ERROR WasWorldUnlocked "+iWorld+" (outOfRange)");
		return false;
	}
	
	/// <summary>
	/// Marks the unlock as recorded both in memory and under "World{n}Unlocked" in PlayerPrefs.
	/// </summary>
	public static void SetWorldWasUnlocked(int iWorldID) 
	{
		int iWorld=(iWorldID==-1?TPGameManager.Instance.m_iNCurrentLevel:iWorldID);
		if (iWorld>=0 && iWorld<5) {
			TPGameManager.Instance.m_bWasWorldUnlocked[iWorld]=true;
			PlayerPrefs.SetInt("World"+iWorld+"Unlocked",1);
		} else {
			XTrace4.XTRACEX(XTrace4.EVerbosity.Error,"Game", m_sXTPrefix,"#!ERROR SetWorldWasUnlocked "+iWorld+" (outOfRange)");
		}
	}
	public static string GetCurrentLevelName() {
		return TPGameManager.Instance.m_sNCurrentLevelName;
	}
	
	
	
	
	public static void InitSceneUIDialogSystem(UIDlgCharacter goProtagonist, UIDlgCharacter goAntagonist) {
		TPGameManager.Instance.m_oDialogManager.InitSceneUIDialogSystem(goProtagonist,goAntagonist);
	}
	
	public static void BeginEndOfLevelDialog() {
		// Passes the current level index plus one, so level index 0 is sent as 1.
		TPGameManager.Instance.m_oDialogManager.BeginEndOfLevelDialog(TPGameManager.Instance.m_iNCurrentLevel+1);
	}
	
	public static void StartOfPunkItemsObjectiveDialog() {
		TPGameManager.Instance.m_oDialogManager.StartOfPunkItemsObjectiveDialog();
	}
	
	public static void CheckIfShowDialog() {
		TPGameManager.Instance.m_oDialogManager.CheckIfShowDialog();
	}
	public static bool IsInDialog() {
		return TPGameManager.Instance.m_oDialogManager.IsInDialog();
	}
	/// <summary>
	/// Saves the dialog state after the scene's dialog system is finalized, so the next
	/// LoadGamePlayerPrefs restores it.
	/// </summary>
	public static void FinalizeSceneUIDialogSystem() {
		TPGameManager.Instance.m_oDialogManager.FinalizeSceneUIDialogSystem();
		// Guardar el estado del dialogo actual en el savegame
		UpdateDlgState();
	}
	public static void EndCurrentDlgCharacter() {
		TPGameManager.Instance.m_oDialogManager.EndCurrentDlgCharacter();
	}
	public static void UpdateDlgState() {
		PlayerPrefs.SetInt("iDialogState",TPGameManager.Instance.m_oDialogManager.GetDialogState());
	}

	public void OnPressedDlgContinue() {
		TPGameManager.Instance.m_oDialogManager.OnPressedDlgContinue();
	}
	

	
	/// <summary>
	/// Sets a bit for each "Powerup{n}" key that equals exactly 1; other values leave that power-up
	/// locked. UnlockPowerUp writes the same key back as 1.
	/// </summary>
	private void SetUnlockedPowerUpsBitfield () {

		for (int iPowerUp=0;iPowerUp<(int)PowerUpList.PowerUp_Size;iPowerUp++)
		{
			int iUnlocked=PlayerPrefs.GetInt("Powerup"+iPowerUp,0);
			XTrace4.XTRACEX("Powerups", m_sXTPrefix,"(SetUnlockedPowerUpsBitfield) Powerup "+iPowerUp+" ="+iUnlocked);
			if (iUnlocked==1) {
				UnlockPowerUp((PowerUpList)iPowerUp);
			}
		}
	}
	
	public static int GetUnlockedPowerUpsBitfield() {
		XTrace4.XTRACEF("Powerups",m_sXTPrefix,"=>GetUnlockedPowerUpsBitfield m_iPowerUpsUnlockBitfield={0}",TPGameManager.Instance.m_iPowerUpsUnlockBitfield);
		return TPGameManager.Instance.m_iPowerUpsUnlockBitfield;
	}
	/// <summary>
	/// Maps shop IDs 1–5 to PowerUpList values 0–4. IDs 6, 7 and any other value log a trace and
	/// return -1.
	/// </summary>
	private int GetPowerUpNumberByShopID(int iShopID) {
		XTrace4.XTRACEF("Powerups",m_sXTPrefix,"(GetPowerUpNumberByShopID) Powerup={0}",iShopID.ToString());
		int iRetPowerup=-1;
		switch (iShopID)
		{
		case 1: // Iman de soles
			iRetPowerup=(int)PowerUpList.PowerUp_CoinMagnet;
			break;
		case 2: // Iman de mensajes
			iRetPowerup=(int)PowerUpList.PowerUp_MessageMagnet;
			break;
		case 3: //Más tiempo de mensajes
			iRetPowerup=(int)PowerUpList.PowerUp_LesserLife;
			break;
		case 4: //Vida extra
			iRetPowerup=(int)PowerUpList.PowerUp_GreaterLife;
			break;
		case 5: //Planes de ataque
			iRetPowerup=(int)PowerUpList.PowerUp_Missile;
			break;
		case 6: //Powerup de laser
			XTrace4.XTRACEF("Powerups",m_sXTPrefix,"#?powerUp laser no implementado");
			break;
		case 7:
			XTrace4.XTRACEF("Powerups",m_sXTPrefix,"#?powerUp vida extra no implementada");
			break;
		default:			
			XTrace4.XTRACEF("Powerups",m_sXTPrefix,"#?powerUp desconocido");
			break;
		}
		XTrace4.XTRACEF("Powerups", m_sXTPrefix,"(GetPowerUpNumberByShopID) RetPowerup={0}",iRetPowerup);
		return iRetPowerup;
	}
	
	/// <summary>
	/// Unknown shop IDs only log; nothing is unlocked or saved.
	/// </summary>
	public static void UnlockPowerUpByShopID(int iShopID) 
	{
		XTrace4.XTRACEF("Powerups",m_sXTPrefix,"#>UnlockPowerupByShopID ShopID={0} ",iShopID.ToString());
		int iPowerUp=TPGameManager.Instance.GetPowerUpNumberByShopID(iShopID);
		if (iPowerUp==-1) {
			XTrace4.XTRACEX("Powerups", m_sXTPrefix,"=?UnlockPowerupByShopID with ID="+iShopID);
		}
		else {
			TPGameManager.Instance.UnlockPowerUp((PowerUpList)iPowerUp);
		}
	}
	public static bool IsPowerUpUnlockedByShopID(int iShopID) 
	{
		XTrace4.XTRACEX("Powerups",m_sXTPrefix,"#>IsPowerUpUnlockedByShopID ShopID="+iShopID);
		int iPowerUp=TPGameManager.Instance.GetPowerUpNumberByShopID(iShopID);
		if (iPowerUp==-1) {
			XTrace4.XTRACEX("Powerups", m_sXTPrefix,"=?IsPowerupUnlockedByShopID with ID="+iShopID);
			return false;
		}
		else {
			// Tests the power-up's bit. Example: bitfield 17 with shop ID 5 (Missile, bit 4) gives
			// 17 & 16 = 16, so it reads as unlocked.
			return ((TPGameManager.Instance.m_iPowerUpsUnlockBitfield & (1<<iPowerUp))!=0);
		}
	}
	
	
	/// <summary>
	/// Sets the bit in memory and saves "Powerup{n}"=1, so SetUnlockedPowerUpsBitfield restores it
	/// on the next load.
	/// </summary>
	private void UnlockPowerUp(PowerUpList powerUp) {
		
		XTrace4.XTRACEF("Powerups",m_sXTPrefix,"=-UnlockPowerUp powerUp={0} ",powerUp.ToString());
		m_iPowerUpsUnlockBitfield|=(1<<(int)powerUp);
		int id=(int)powerUp;
		PlayerPrefs.SetInt("Powerup"+id.ToString(),1);
		XTrace4.XTRACEF("Powerups",m_sXTPrefix,"=>(UnlockPowerUp) m_iPowerUpsUnlockBitfield={0}",m_iPowerUpsUnlockBitfield);
	}
	
	private void LockPowerUp(PowerUpList powerUp) {
		XTrace4.XTRACEF("Powerups",m_sXTPrefix,"=-LockPowerUp powerUp={0} ",powerUp.ToString());
		m_iPowerUpsUnlockBitfield&=~(1<<(int)powerUp);
		int id=(int)powerUp;
		PlayerPrefs.SetInt("Powerup"+id.ToString(),0);
		XTrace4.XTRACEF("Powerups",m_sXTPrefix,"=>(LockPowerUp) m_iPowerUpsUnlockBitfield={0}",m_iPowerUpsUnlockBitfield);
	}
	
	
	public static void DebugText(string strText, bool bError=false)
	{
	}
	
	
	
	public void OnResetGamePressed() {
	}
	
	public void OnUnlockAllWorldsPressed() {
	}
	public void OnUnlockAllCharactersPressed() {
	}
	public void OnUnlockDistanceMessageObjectives() {
	}
	public void OnUnlockAllPowerups() {
	}

	
}
