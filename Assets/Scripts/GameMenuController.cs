/*
 * Runs the main menu canvas. It shows one panel at a time, records which one in currentPanel, and
 * lets Escape step back out of it. Start finds the world map and the eight history pages under the
 * canvas, reads the Music, Sound and Billing player prefs into their toggles and writes them back,
 * then may open the shop or the world map, depending on the panel TPGameManager asks for. UI
 * buttons call the public methods, which swap panels, play a click or shop clip on this object's
 * AudioSource, and switch the background music clip. Shop tabs show one sub-panel of PanelShop and
 * bold their own label, and LoadNewScene loads a scene asynchronously while stretching the loading
 * bar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TPManagedDLL;

using UnityEngine.SceneManagement;

/// <summary>
/// Needs an AudioSource on this GameObject, and XboxUIButtonController,
/// XboxUIOptionsButtonController and XboxUIStatusButtonController components beside it. They are
/// fetched with GetComponent every time they are used, with no null check.
/// </summary>
public class GameMenuController : MonoBehaviour {

	//Canvas Objects
	public GameObject PanelButtons;
	public GameObject PanelCredits;
	public GameObject PanelLoading;
	public GameObject PanelOptions;
	public GameObject PanelTutorial;
	public GameObject PanelShop;
	public GameObject PanelLetters;
	public GameObject PanelReadLetters;
	public GameObject PanelQuit;
	public GameObject PanelGetCoins;
	public GameObject PanelHistory;
	/// <summary>
	/// Not set in the inspector. Start finds it by the name PanelWorlds under the canvas, so it is
	/// only available once Start has run.
	/// </summary>
	GameObject PanelWorlds;
	public GameObject LoadingBar;
	
	//Options Variables
	public Toggle toggleMusic;
	public Toggle toggleSound;
	public Toggle toggleBilling;
	
	/// <summary>
	/// The music AudioSource lives on this object. Turning music off deactivates the whole object
	/// instead of muting it.
	/// </summary>
	public GameObject m_audioSourceBackgroundMusic;


	//Texts
	public Text ButtonStatus;
	public Text ButtonNews;
	public Text ButtonOptions;
	public Text ButtonCredits;
	public Text ButtonQuit;
	public Text ButtonPlay;
	public Text OptionsMusic;
	public Text OptionsSound;
	public Text OptionsBilling;
	public Text OptionsTitle;
	public Text QuitTitle;
	
	//Status Misc Text
	public Text StatusTitle;
	public Text StatusProfile;
	public Text StatusCustomize;
	public Text StatusVehicles;
	public Text StatusPowerups;
	public Text StatusLetters;
	public Text StatusGetCoins;
	public Text StatusViewStandings;	
	
	//Status Labels
	public Text StatusLabelLevel;
	public Text StatusLabelBests;
	public Text StatusLabelTotals;
	public Text StatusLabelBestScore;
	public Text StatusLabelBestScoreNumber;
	public Text StatusLabelBestDistance;
	public Text StatusLabelBestDistanceNumber;
	public Text StatusLabelBestMessages;
	public Text StatusLabelBestMessagesNumber;
	public Text StatusLabelTotalGames;
	public Text StatusLabelTotalGamesNumber;
	public Text StatusLabelTotalDistance;
	public Text StatusLabelTotalDistanceNumber;
	public Text StatusLabelTotalMessages;
	public Text StatusLabelTotalMessagesNumber;
	public Text StatusLabelTotalMoney;
	public Text StatusLabelTotalMoneyNumber;
	public Text StatusLabelTotalMoneyPunk;
	public Text StatusLabelTotalMoneyPunkNumber;
	public Text PlayerXPLevel;
	
	//Status Values
	public Text StatusMoney;
	public Text StatusMoneyPunk;
	public Text StatusScore;	//Not Used
	public Text StatusDistance;	//Not Used
	public Text StatusMessages;	//Not Used
	public Text StatusTotalGames;
	public Text StatusTotalMoney;
	public Text StatusTotalMoneyPunk;
	public Text StatusTotalDistance;
	public Text StatusTotalMessages;
	
	
	//Credits Texts
	public Text TextCredits;
	
	//Quit Texts
	public Text QuitSure;
	public Text QuitYes;
	public Text QuitNo;
	
	//Tutorial Texts
	public GameObject TutorialTextIzda;
	public GameObject TutorialTextDcha;
	
	//Audio Clips
	public AudioClip musicMenus;
	public AudioClip musicShop;
	
	public AudioClip soundPlay;
	public AudioClip soundOptions;
	
	public AudioClip soundStoreExit;
	public AudioClip soundStoreBuy;
	public AudioClip soundStoreChangeScreen;
	public AudioClip soundStoreUnlockedLevel;
	public AudioClip soundStoreSelectClothes;
	public AudioClip soundStoreSelectVehicle;
	public AudioClip soundStoreSelectPowerup;
	
	// Xbox Variables
	public bool isXboxControllerInUse;

	//Credits File
	public TextAsset creditsTextEN;

    /// <summary>
    /// Holds one of "buttons", "options", "tutorial", "quit", "status", "worlds", "history" or
    /// "credits". Update reads it to choose what Escape closes and whether to refresh the coin
    /// labels.
    /// </summary>
    string currentPanel;

	/// <summary>
	/// Zero-based index of the visible history page, from 0 to c_iNHistoryPages - 1. Start sets it
	/// to 0, and closing the history panel does not reset it.
	/// </summary>
	int m_iNPageHistory;
	const int c_iNHistoryPages = 8;
	/// <summary>
	/// Filled in Start and indexed by m_iNPageHistory. Every slot must hold a page, because
	/// SelectCurrentHistoryPage calls SetActive on each one.
	/// </summary>
	GameObject[] m_goHistoryPages;

	private	const	string	m_sXTPrefix	= "GameMenuCtrl";

	void	Awake()
	{
		// Allocated in Awake so the array exists before Start fills it.
		m_goHistoryPages = new GameObject[c_iNHistoryPages];
	}

	void Start () {

		XTrace4.XTRACEF("Game", m_sXTPrefix, "=>GameMenuController Start (DesiredPanel={0})", TPGameManager.GetSceneDesiredPanel().ToString());

		Canvas	canvasMe	= GameObject.Find("Canvas").GetComponent<Canvas>();

		// The world map is looked up under the canvas found by the name Canvas, so both names must
		// match the scene hierarchy.
		PanelWorlds = PMUtils.FindObjectInChildren(canvasMe.gameObject, "PanelWorlds", true, true, false);

		//	History Panel Initialization
		this.m_iNPageHistory	= 0;

		GameObject	goHistPaper	= PMUtils.FindObjectInChildren(canvasMe.gameObject, "HistoryPaper", true, false, false);

		// Builds each child name by appending k after a literal 0. For example, k = 3 gives
		// HistoryPage03, which is stored at index 2, and k = 8 gives HistoryPage08 at index 7.
		for ( int	k = 1; k <= c_iNHistoryPages; ++k )
			this.m_goHistoryPages[k-1]	= PMUtils.FindObjectInChildren(goHistPaper, "HistoryPage0"+k.ToString(), true, false, true);

		//	Music and Sounds
		this.GetComponent<AudioSource>().clip = this.soundOptions;
		// The menu track starts playing here. If the Music pref is off, the block below
		// deactivates its object.
		m_audioSourceBackgroundMusic.GetComponent<AudioSource>().clip = musicMenus;
		this.m_audioSourceBackgroundMusic.GetComponent<AudioSource>().Play();
		
		//	Lo primero es poner el Panel Principal del Menú
		this.currentPanel = "buttons";
		// These panels are null-checked here. Most other methods use them directly.
		if(PanelButtons!=null){
			PanelButtons.SetActive(true);
		}
		
		//	Vacíamos todos los demás paneles y los desactivamos
		if(PanelCredits!=null){
			PanelCredits.SetActive(false);
		}
		if(PanelOptions!=null){
			PanelOptions.SetActive(false);
		}
		if(PanelShop!=null){
			PanelShop.SetActive(false);
		}
		if(PanelQuit!=null){
			PanelQuit.SetActive(false);
		}
		if(PanelLetters!=null){
			PanelLetters.SetActive(false);
		}
		if (PanelWorlds!=null) {
			PanelWorlds.SetActive(false);
		}
		
		#region Music, Sounds and Billing
		// TOGGLE MUSIC 
		// PREFS MUSIC  -1:no elegido 0:false 1:true
		
		if(PlayerPrefs.GetInt("Music", -1)==-1 || PlayerPrefs.GetInt("Music", -1)==1){ //ON
			// An unset pref (-1) counts as on, the same as a stored 1. Any other value, such as 0,
			// turns the toggle off.
			toggleMusic.isOn = true;
		}else{ //OFF
			toggleMusic.isOn = false;
		}
		// TOGGLE SOUND
		// PREFS SOUND  -1:no elegido 0:false 1:true
		
		if(PlayerPrefs.GetInt("Sound", -1)==-1 || PlayerPrefs.GetInt("Sound", -1)==1){ //ON
			toggleSound.isOn = true;
		}else{ //OFF
			toggleSound.isOn = false;
		}
		
		// TOGGLE BILLING
		// PREFS BILLING  -1:no elegido 0:false 1:true
		if(PlayerPrefs.GetInt("Billing", -1)==-1){ //ON
			// On the first run the pref is written as 1 right away. Status and GetCoins read
			// Billing with a default of 0, so without this write they would treat a fresh install
			// as billing off.
			toggleBilling.isOn = true;
			PlayerPrefs.SetInt("Billing", 1);
		}else if(PlayerPrefs.GetInt("Billing", -1)==1){ //ON
			toggleBilling.isOn = true;
		}else{ //OFF
			toggleBilling.isOn = false;
		}
		
		//Music Configuration
		if(toggleMusic.isOn){
			// Writing the pref back turns an unset -1 into an explicit value. For example, on a
			// fresh install Music, Sound and Billing all end Start stored as 1.
			PlayerPrefs.SetInt("Music", 1);
			m_audioSourceBackgroundMusic.SetActive(true);
		}else{
			PlayerPrefs.SetInt("Music", 0);
			m_audioSourceBackgroundMusic.SetActive(false);
		}

		//Sounds Configuration
		if(toggleSound.isOn){
			PlayerPrefs.SetInt("Sound", 1);
			// Sound off is done by volume 0 on this AudioSource. Clicks still play, but silently.
			this.GetComponent<AudioSource>().volume = 1;
		}else{
			PlayerPrefs.SetInt("Sound", 0);
			this.GetComponent<AudioSource>().volume = 0;
		}
		#endregion
		
		//	Detectamos si hay que otro panel por defecto
		TPGameManager.TPSceneDesiredPanel	eDesiredPanel	= TPGameManager.GetSceneDesiredPanel();
		
		// eShop opens the shop on its Customize tab, and eWorldMap opens the world map. Any other
		// value leaves the main buttons showing.
		if ( eDesiredPanel == TPGameManager.TPSceneDesiredPanel.eShop )
		{
			PanelButtons.SetActive(false);

			//	Go to Customize Tab.
			this.Status(on:true);
		}
		else if ( eDesiredPanel == TPGameManager.TPSceneDesiredPanel.eWorldMap )
		{
			//	Go to Worlds/Campaign Tab.
			OnPanelWorlds(bEnter:true);
		}
	}

	//	Update is called once per frame
	void Update () {

		// If you're in the Menu Scene and you press ESC you are on top of a panel and you close it (and go to buttons)
		
		if(Input.GetKeyUp(KeyCode.Escape) && !PanelReadLetters.activeInHierarchy){
			// This block only runs while no letter is open, because the next block handles that
			// case. Outside the scene named menu, Escape loads the menu. Inside it, Escape closes
			// the current panel: tutorial goes back to options and the others go back to the
			// buttons. The "worlds" and "buttons" values have no branch, so Escape does nothing
			// there.
			if(SceneManager.GetActiveScene().name!="menu"){	//If we are not in Menus
				this.Menu();
			}else{
				if(currentPanel == "credits"){
					Credits(false);
				}else if(currentPanel == "status"){
					Status(false);
				}else if(currentPanel == "options"){
					Options(false);
				}else if(currentPanel == "tutorial"){
					Tutorial(false);
				}else if(currentPanel == "quit"){
					QuitGame(false);
				}else if(currentPanel == "history"){
					OnHistoryPanel(false);
				}
			}
		}
		
		// Escape or the B button closes an open letter, shows the letters list and enables the six
		// shop tabs again. The input axis named x360 Button B must exist in the Input Manager,
		// since GetButtonUp throws on unknown names. Because the block above skips when a letter
		// is open, one press only closes the letter and leaves the shop open.
		if(Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonUp("x360 Button B")){
			// If you have the read letter panel open
			if(PanelReadLetters.activeInHierarchy){
				PanelShop.SetActive(true);
				PanelReadLetters.SetActive(false);
				PanelShop.transform.Find ("Panel Shop Letters").gameObject.SetActive(true);

				// Enable other panels
				PanelShop.transform.Find ("Tab Customize").GetComponent<Button>().enabled = true;
				PanelShop.transform.Find ("Tab Vehicles").GetComponent<Button>().enabled = true;
				PanelShop.transform.Find ("Tab Profile").GetComponent<Button>().enabled = true;
				PanelShop.transform.Find ("Tab Letters").GetComponent<Button>().enabled = true;
				PanelShop.transform.Find ("Tab Powerups").GetComponent<Button>().enabled = true;
				PanelShop.transform.Find ("Tab Get Coins").GetComponent<Button>().enabled = true;
            }
		}

		// While the shop is open, the coin and XP labels are rewritten every frame from
		// TPGameManager. Changes to those values show without reopening the panel.
		if (currentPanel == "status") {
			int coins = TPGameManager.GetPlayerCurrentCoins();
			int coinsPunk = TPGameManager.GetPlayerCurrentCoinsPunk();
			int xpLevel = TPGameManager.GetPlayerXPLevel();

			StatusMoney.text = coins.ToString();
			StatusMoneyPunk.text = coinsPunk.ToString();
			PlayerXPLevel.text = xpLevel.ToString();	
		}
	}
		
	public void AddMoney(int coins)
	{
	}
	
	public void AddMoneyPunk(int coins){
	}
	
	/// <summary>
	/// The godmode argument is not read. This only opens the world map, and a level is started from
	/// there through PlayFromMap.
	/// </summary>
	public void Play(bool godmode = false)
	{
		OnPanelWorlds(bEnter:true);
	}
	
	/// <summary>
	/// Stores 0 under GodMode, whatever godmode is passed, and stores the level name under
	/// PlayerWorldSelected. It then loads a scene with that same name, so map entries must pass
	/// names of scenes in the build.
	/// </summary>
	public void PlayFromMap(string levelName, bool godmode = false)
	{
		PlayerPrefs.SetInt("GodMode", 0);

		// The play clip replaces the click clip on the shared AudioSource. LoadNewScene waits one
		// second before it starts loading.
		this.GetComponent<AudioSource>().clip = soundPlay;
		this.GetComponent<AudioSource>().Play();
		PanelLoading.SetActive(true);
		
		PlayerPrefs.SetString("PlayerWorldSelected", levelName);

		StartCoroutine(LoadNewScene(levelName));
	}
	
	/// <summary>
	/// Loads the scene named "level 1" with no sound or pref changes. The loading panel is shown
	/// here and again inside LoadNewScene.
	/// </summary>
	public void GoPlay()
	{
		PanelLoading.SetActive(true);

	    StartCoroutine(LoadNewScene("level 1"));
	}
	
	/// <summary>
	/// The click plays for both opening and closing.
	/// </summary>
	public void Options(bool on)
	{
		this.GetComponent<AudioSource>().clip = soundOptions;
		this.GetComponent<AudioSource>().Play();
		
		if(on)
		{
			// Update Button Controller
			this.gameObject.GetComponent<XboxUIButtonController>().enabled = false;
			this.gameObject.GetComponent<XboxUIOptionsButtonController>().enabled = true;			
		
			currentPanel="options";
			PanelButtons.SetActive(false);
			PanelOptions.SetActive(true);
		}else{
		
			// Update Button Controller
			this.gameObject.GetComponent<XboxUIButtonController>().enabled = true;
			this.gameObject.GetComponent<XboxUIOptionsButtonController>().enabled = false;

			currentPanel="buttons";
			PanelButtons.SetActive(true);
			PanelOptions.SetActive(false);
		}
	}
	
	public void Tutorial(bool on)
	{
		this.GetComponent<AudioSource>().clip = soundOptions;
		this.GetComponent<AudioSource>().Play();
		
		if(on)
		{
			TutorialTextIzda.SetActive(true);
			TutorialTextDcha.SetActive(true);
			// Hacemos el cambio del texto dependiendo del control que tengan actual
			
			if(Input.GetJoystickNames().Length <= 0){
				// With no joystick names reported, the left text shows the keyboard instructions;
				// otherwise it shows the Xbox ones. Only the left text is re-localized here.
				TutorialTextIzda.GetComponent<TPLocalizedText>().UpdateLocalizedText("optionstutorialkeyboardleft");
			}else{
				TutorialTextIzda.GetComponent<TPLocalizedText>().UpdateLocalizedText("optionstutorialxboxleft");
			}
			
			currentPanel="tutorial";
			PanelTutorial.SetActive(true);
			PanelOptions.SetActive(false);
		}else{
			// Closing the tutorial returns to options, not to the buttons. From the tutorial it
			// takes two Escape presses to reach the main menu.
			currentPanel="options";
			PanelTutorial.SetActive(false);
			PanelOptions.SetActive(true);
		}
	}
	
	/// <summary>
	/// Unlike the other panels, the quit prompt plays no click.
	/// </summary>
	public void QuitGame(bool on)
	{
		if(on)
		{
			currentPanel="quit";
			PanelButtons.SetActive(false);
			PanelQuit.SetActive(true);
		}else{
			currentPanel="buttons";
			PanelButtons.SetActive(true);
			PanelQuit.SetActive(false);
		}
	}
	
	public void ConfirmQuit(){		
		//	Trazamos momento de salida...
		XTrace4.XTRACEX("=>ConfirmQuit");

		// Application.Quit has no effect in the Unity editor. It only ends a built player.
		Application.Quit();
	}
	
	/// <summary>
	/// Does the same as QuitGame(false).
	/// </summary>
	public void CancelQuit(){
		currentPanel="buttons";
		PanelButtons.SetActive(true);
		PanelQuit.SetActive(false);
	}
	
	/// <summary>
	/// Reads the toggle's new state, so it must be called after the toggle has changed.
	/// </summary>
	public void ToggleMusic(){
		
		// The click plays only while the sound toggle is on. Otherwise it would play at volume 0
		// anyway.
		if(toggleSound.isOn)
		{
			this.GetComponent<AudioSource>().clip = soundOptions;
			this.GetComponent<AudioSource>().Play();
		}
		
		if(toggleMusic.isOn){
			PlayerPrefs.SetInt("Music", 1);
			// The object is activated before Play and stopped before it is deactivated, because an
			// AudioSource on an inactive object cannot play.
			m_audioSourceBackgroundMusic.SetActive(true);
			//Music Component
			m_audioSourceBackgroundMusic.GetComponent<AudioSource>().Play ();
		}else{
			//Music Component
			m_audioSourceBackgroundMusic.GetComponent<AudioSource>().Stop ();
			
			PlayerPrefs.SetInt("Music", 0);
			m_audioSourceBackgroundMusic.SetActive(false);
		}
	}
	
	public void ToggleSound(){
		// Volume is raised to 1 before the click plays, so turning sound on is heard right away.
		// Turning it off plays nothing.
		if(toggleSound.isOn){
			PlayerPrefs.SetInt("Sound", 1);
			this.GetComponent<AudioSource>().volume = 1;
			this.GetComponent<AudioSource>().clip = soundOptions;
			this.GetComponent<AudioSource>().Play();
		}else{
			PlayerPrefs.SetInt("Sound", 0);
			this.GetComponent<AudioSource>().volume = 0;
		}
	}
	public void ToggleBilling(){
		
		if(toggleSound.isOn)
		{
			this.GetComponent<AudioSource>().clip = soundOptions;
			this.GetComponent<AudioSource>().Play();
		}
		
		// The click above uses the shared AudioSource, so it is silent when Sound is off.
		if(toggleBilling.isOn){
			PlayerPrefs.SetInt("Billing", 1);
			// FindGameObjectsWithTag returns only active objects, so billing buttons under
			// inactive panels keep their old state. Status and GetCoins apply the pref again when
			// they open. Each tagged object must carry a Button.
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("BillingButton")) {
	        	go.GetComponent<Button>().interactable = true;
			}
			
		}else{
			PlayerPrefs.SetInt("Billing", 0);
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("BillingButton")) {
	        	go.GetComponent<Button>().interactable = false;
			}
		}
	}
	
	public void ResetGame(){
	}
	
	public void Status(bool on)
	{
		// When a letter is open, this shows the letters list again and enables five tabs, whatever
		// on is. currentPanel, the music and the controllers stay unchanged.
		if(PanelReadLetters.activeInHierarchy){
			PanelShop.transform.Find ("Tab Customize").GetComponent<Button>().enabled = true;
			PanelShop.transform.Find ("Tab Vehicles").GetComponent<Button>().enabled = true;
			PanelShop.transform.Find ("Tab Profile").GetComponent<Button>().enabled = true;
			PanelShop.transform.Find ("Tab Letters").GetComponent<Button>().enabled = true;
			PanelShop.transform.Find ("Tab Powerups").GetComponent<Button>().enabled = true;
			PanelShop.transform.Find ("Panel Shop Letters").gameObject.SetActive(true);
			PanelShop.transform.Find ("Panel Read Letters").gameObject.SetActive(false);
		}else{
			if(on)
			{
				// Update Button Controller
				this.gameObject.GetComponent<XboxUIButtonController>().enabled = false;			
				// Hands gamepad navigation from the main buttons to the shop's controller.
				this.gameObject.GetComponent<XboxUIStatusButtonController>().enabled = true;			
				
				this.GetComponent<AudioSource>().clip = soundStoreChangeScreen;
				this.GetComponent<AudioSource>().Play();
				//Si Activamos la Musica de la tienda
				m_audioSourceBackgroundMusic.GetComponent<AudioSource>().clip = musicShop;
				// The shop track replaces the menu track on the music AudioSource.
				this.m_audioSourceBackgroundMusic.GetComponent<AudioSource>().Play();
				
				currentPanel="status";
				PanelButtons.SetActive(false);
				PanelShop.SetActive(true);
				
				// Billing is read with a default of 0, so an unset pref counts as off here, unlike
				// in Start. The interactable state set here is followed by the Customize tab,
				// which is opened as the default.
				if(PlayerPrefs.GetInt("Billing", 0) == 1){ // Billing Activated
					foreach(GameObject go in GameObject.FindGameObjectsWithTag("BillingButton")) {
			        	go.GetComponent<Button>().interactable = true;
					}
				}else{
					foreach(GameObject go in GameObject.FindGameObjectsWithTag("BillingButton")) {
			        	go.GetComponent<Button>().interactable = false;
					}
				}
				// Abrimos CUSTOMIZE por defecto
				this.Customize();
			}else{

				// Update Button Controller
				this.gameObject.GetComponent<XboxUIButtonController>().enabled = true;			
				this.gameObject.GetComponent<XboxUIStatusButtonController>().enabled = false;			

				
				// Closing the shop plays the exit clip and puts the menu track back.
				this.GetComponent<AudioSource>().clip = soundStoreExit;
				this.GetComponent<AudioSource>().Play();
				//Volvemos a la Musica de los menus
				m_audioSourceBackgroundMusic.GetComponent<AudioSource>().clip = musicMenus;
				this.m_audioSourceBackgroundMusic.GetComponent<AudioSource>().Play();
				
				
				currentPanel="buttons";
				PanelButtons.SetActive(true);
				PanelShop.SetActive(false);
			}
		}

	}
	
	/// <summary>
	/// Shows the profile sub-panel and the top bar, hides the four shop sub-panels and bolds only
	/// the Profile tab label.
	/// </summary>
	public void Profile(){
		this.GetComponent<AudioSource>().clip = soundStoreChangeScreen;
		this.GetComponent<AudioSource>().Play();
		
		PanelShop.transform.Find ("Panel Profile").gameObject.SetActive(true);
		PanelShop.transform.Find ("Panel Superior").gameObject.SetActive(true);
		PanelShop.transform.Find ("Panel Shop Custom").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Vehicles").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Powerups").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Letters").gameObject.SetActive(false);
		// Buttons
		Transform btnTabProfile = PanelShop.transform.Find ("Tab Profile");
		btnTabProfile.GetComponentInChildren<Text>().fontStyle = FontStyle.Bold;
		btnTabProfile.GetComponentInChildren<Text>().text.ToUpper();
		
		Transform btnTabCustomize = PanelShop.transform.Find ("Tab Customize");
		btnTabCustomize.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabCustomize.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabVehicles = PanelShop.transform.Find ("Tab Vehicles");
		btnTabVehicles.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabVehicles.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabPowerups = PanelShop.transform.Find ("Tab Powerups");
		btnTabPowerups.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabPowerups.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabLetters = PanelShop.transform.Find ("Tab Letters");
		btnTabLetters.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabLetters.GetComponentInChildren<Text>().text.ToLower();

		// Runs after the profile panel is activated, so the numbers are filled from prefs on every
		// visit.
		SetProfileValues ();
	}

	/// <summary>
	/// Copies eight integer PlayerPrefs into the profile labels. Any key never written shows 0.
	/// </summary>
	void SetProfileValues(){
		StatusLabelBestScoreNumber.GetComponent<Text> ().text = PlayerPrefs.GetInt("bestScore", 0).ToString();
		StatusLabelBestDistanceNumber.GetComponent<Text> ().text = PlayerPrefs.GetInt("bestDistance", 0).ToString();
		StatusLabelBestMessagesNumber.GetComponent<Text> ().text = PlayerPrefs.GetInt("bestMessages", 0).ToString();
		StatusLabelTotalGamesNumber.GetComponent<Text> ().text = PlayerPrefs.GetInt("totalGamesPlayed", 0).ToString();
		StatusLabelTotalDistanceNumber.GetComponent<Text> ().text = PlayerPrefs.GetInt("totalDistance", 0).ToString();
		StatusLabelTotalMessagesNumber.GetComponent<Text> ().text = PlayerPrefs.GetInt("totalMessages", 0).ToString();
		StatusLabelTotalMoneyNumber.GetComponent<Text> ().text = PlayerPrefs.GetInt("iTotalCoinsGained", 0).ToString();
		StatusLabelTotalMoneyPunkNumber.GetComponent<Text> ().text = PlayerPrefs.GetInt("iTotalCoinsPunkGained", 0).ToString();
	}
	
	/// <summary>
	/// Hides every content sub-panel but keeps the top bar, and sets all five tab labels to normal
	/// weight. It then applies the Billing pref to the active billing buttons.
	/// </summary>
	public void GetCoins(){
		this.GetComponent<AudioSource>().clip = soundStoreChangeScreen;
		this.GetComponent<AudioSource>().Play();
		
		PanelShop.transform.Find ("Panel Profile").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Superior").gameObject.SetActive(true);
		PanelShop.transform.Find ("Panel Shop Custom").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Vehicles").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Powerups").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Letters").gameObject.SetActive(false);
		// Buttons
		Transform btnTabProfile = PanelShop.transform.Find ("Tab Profile");
		btnTabProfile.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabProfile.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabCustomize = PanelShop.transform.Find ("Tab Customize");
		btnTabCustomize.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabCustomize.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabVehicles = PanelShop.transform.Find ("Tab Vehicles");
		btnTabVehicles.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabVehicles.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabPowerups = PanelShop.transform.Find ("Tab Powerups");
		btnTabPowerups.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabPowerups.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabLetters = PanelShop.transform.Find ("Tab Letters");
		btnTabLetters.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabLetters.GetComponentInChildren<Text>().text.ToLower();
		
		if(PlayerPrefs.GetInt("Billing", 0) == 1){ // Billing Activated
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("BillingButton")) {
	        	go.GetComponent<Button>().interactable = true;
			}
		}else{
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("BillingButton")) {
	        	go.GetComponent<Button>().interactable = false;
			}
		}
	}
	
	/// <summary>
	/// This is the tab Status opens by default. It shows the custom sub-panel and bolds the
	/// Customize label.
	/// </summary>
	public void Customize(){
		this.GetComponent<AudioSource>().clip = soundStoreChangeScreen;
		this.GetComponent<AudioSource>().Play();
		
		PanelShop.transform.Find ("Panel Profile").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Superior").gameObject.SetActive(true);
		PanelShop.transform.Find ("Panel Shop Custom").gameObject.SetActive(true);
		PanelShop.transform.Find ("Panel Shop Vehicles").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Powerups").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Letters").gameObject.SetActive(false);
		// Buttons
		Transform btnTabProfile = PanelShop.transform.Find ("Tab Profile");
		btnTabProfile.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabProfile.GetComponentInChildren<Text>().text.ToUpper();
		
		Transform btnTabCustomize = PanelShop.transform.Find ("Tab Customize");
		btnTabCustomize.GetComponentInChildren<Text>().fontStyle = FontStyle.Bold;
		btnTabCustomize.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabVehicles = PanelShop.transform.Find ("Tab Vehicles");
		btnTabVehicles.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabVehicles.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabPowerups = PanelShop.transform.Find ("Tab Powerups");
		btnTabPowerups.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabPowerups.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabLetters = PanelShop.transform.Find ("Tab Letters");
		btnTabLetters.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabLetters.GetComponentInChildren<Text>().text.ToLower();
	}
	
	/// <summary>
	/// Shows only the vehicles sub-panel with the top bar, and bolds the Vehicles label.
	/// </summary>
	public void Vehicles(){
		this.GetComponent<AudioSource>().clip = soundStoreChangeScreen;
		this.GetComponent<AudioSource>().Play();
		
		PanelShop.transform.Find ("Panel Profile").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Superior").gameObject.SetActive(true);
		PanelShop.transform.Find ("Panel Shop Custom").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Vehicles").gameObject.SetActive(true);
		PanelShop.transform.Find ("Panel Shop Powerups").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Letters").gameObject.SetActive(false);
		// Buttons
		Transform btnTabProfile = PanelShop.transform.Find ("Tab Profile");
		btnTabProfile.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabProfile.GetComponentInChildren<Text>().text.ToUpper();
		
		Transform btnTabCustomize = PanelShop.transform.Find ("Tab Customize");
		btnTabCustomize.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabCustomize.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabVehicles = PanelShop.transform.Find ("Tab Vehicles");
		btnTabVehicles.GetComponentInChildren<Text>().fontStyle = FontStyle.Bold;
		btnTabVehicles.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabPowerups = PanelShop.transform.Find ("Tab Powerups");
		btnTabPowerups.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabPowerups.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabLetters = PanelShop.transform.Find ("Tab Letters");
		btnTabLetters.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabLetters.GetComponentInChildren<Text>().text.ToLower();
	}

	/// <summary>
	/// Uses the PanelWorlds found in Start. Play and Start (for eWorldMap) enter it with true.
	/// </summary>
	public void OnPanelWorlds(bool bEnter)
	{
		this.GetComponent<AudioSource>().clip = soundOptions;
		this.GetComponent<AudioSource>().Play();
		
		if(bEnter)
		{
			currentPanel="worlds";
			PanelButtons.SetActive(false);
			PanelWorlds.SetActive(true);
		}else{
			currentPanel="buttons";
			PanelButtons.SetActive(true);
			PanelWorlds.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows only the letters sub-panel with the top bar, and bolds the Letters label.
	/// </summary>
	public void Letters(){
		this.GetComponent<AudioSource>().clip = soundStoreChangeScreen;
		this.GetComponent<AudioSource>().Play();
		
		PanelShop.transform.Find ("Panel Profile").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Superior").gameObject.SetActive(true);
		PanelShop.transform.Find ("Panel Shop Custom").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Vehicles").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Powerups").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Letters").gameObject.SetActive(true);
		// Buttons
		Transform btnTabProfile = PanelShop.transform.Find ("Tab Profile");
		btnTabProfile.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabProfile.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabCustomize = PanelShop.transform.Find ("Tab Customize");
		btnTabCustomize.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabCustomize.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabVehicles = PanelShop.transform.Find ("Tab Vehicles");
		btnTabVehicles.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabVehicles.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabPowerups = PanelShop.transform.Find ("Tab Powerups");
		btnTabPowerups.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabPowerups.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabLetters = PanelShop.transform.Find ("Tab Letters");
		btnTabLetters.GetComponentInChildren<Text>().fontStyle = FontStyle.Bold;
		btnTabLetters.GetComponentInChildren<Text>().text.ToUpper();
	}

	/// <summary>
	/// Shows only the powerups sub-panel with the top bar, and bolds the Powerups label.
	/// </summary>
	public void Powerups(){
		this.GetComponent<AudioSource>().clip = soundStoreChangeScreen;
		this.GetComponent<AudioSource>().Play();
		
		PanelShop.transform.Find ("Panel Profile").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Superior").gameObject.SetActive(true);
		PanelShop.transform.Find ("Panel Shop Custom").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Vehicles").gameObject.SetActive(false);
		PanelShop.transform.Find ("Panel Shop Powerups").gameObject.SetActive(true);
		PanelShop.transform.Find ("Panel Shop Letters").gameObject.SetActive(false);
		// Buttons
		Transform btnTabProfile = PanelShop.transform.Find ("Tab Profile");
		btnTabProfile.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabProfile.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabCustomize = PanelShop.transform.Find ("Tab Customize");
		btnTabCustomize.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabCustomize.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabVehicles = PanelShop.transform.Find ("Tab Vehicles");
		btnTabVehicles.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabVehicles.GetComponentInChildren<Text>().text.ToLower();
		
		Transform btnTabPowerups = PanelShop.transform.Find ("Tab Powerups");
		btnTabPowerups.GetComponentInChildren<Text>().fontStyle = FontStyle.Bold;
		btnTabPowerups.GetComponentInChildren<Text>().text.ToUpper();
		
		Transform btnTabLetters = PanelShop.transform.Find ("Tab Letters");
		btnTabLetters.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
		btnTabLetters.GetComponentInChildren<Text>().text.ToLower();
	}

	/// <summary>
	/// Activates the page at m_iNPageHistory and deactivates the others, so exactly one page is
	/// visible.
	/// </summary>
	private void	SelectCurrentHistoryPage()
	{
		for ( int	k = 0; k < c_iNHistoryPages; ++k )
			this.m_goHistoryPages[k].SetActive(k == this.m_iNPageHistory);
	}

	public void OnHistoryPageNext(){

		// Wraps forward. For example, from index 7, (7 + 1) % 8 = 0, back to the first page.
		this.m_iNPageHistory	= (this.m_iNPageHistory + 1) % c_iNHistoryPages;

		this.SelectCurrentHistoryPage();
	}

	public void OnHistoryPagePrev(){
		
		// Wraps backward. For example, from index 0 it drops to -1, and the check below sets it to
		// 7.
		--this.m_iNPageHistory;

		if ( this.m_iNPageHistory < 0 )
			this.m_iNPageHistory	= c_iNHistoryPages - 1;

		this.SelectCurrentHistoryPage();
	}

	/// <summary>
	/// Entering shows the page last viewed, since m_iNPageHistory is kept while the panel is
	/// closed.
	/// </summary>
	public void OnHistoryPanel(bool bEnter){

		this.GetComponent<AudioSource>().clip = soundOptions;
		this.GetComponent<AudioSource>().Play();
		if(bEnter)
		{
			currentPanel="history";
			PanelButtons.SetActive(false);
			PanelHistory.SetActive(true);
			this.SelectCurrentHistoryPage();
		}else{
			currentPanel="buttons";
			PanelButtons.SetActive(true);
			PanelHistory.SetActive(false);
		}
	}

	/// <summary>
	/// Each time the panel opens, the label is filled from the creditsTextEN asset.
	/// </summary>
	public void Credits(bool on)
	{
		this.GetComponent<AudioSource>().clip = soundOptions;
		this.GetComponent<AudioSource>().Play();
		if(on)
		{
			currentPanel="credits";
			PanelButtons.SetActive(false);
			PanelCredits.SetActive(true);

			TextCredits.text = creditsTextEN.text;
		}else{
			currentPanel="buttons";
			PanelButtons.SetActive(true);
			PanelCredits.SetActive(false);
		}
	}
	
	/// <summary>
	/// Update calls this when Escape is pressed outside the menu scene. It plays the click, then
	/// loads the scene named menu.
	/// </summary>
	public void Menu()
	{
		this.GetComponent<AudioSource>().clip = soundOptions;
		this.GetComponent<AudioSource>().Play();
        
        SceneManager.LoadScene("menu");

		StartCoroutine(LoadNewScene("menu"));
	}
	
	IEnumerator LoadNewScene(string scene) {

		// WaitForSeconds uses scaled time, so the one-second delay would never end while
		// Time.timeScale is 0.
		yield return new WaitForSeconds(1.0f);
        // Activates the loading panel even when the caller already did, so Menu's load also shows
        // it.
        PanelLoading.SetActive(true);
		AsyncOperation async = SceneManager.LoadSceneAsync(scene);
		
		// Once per frame, the bar's x scale is set to the operation's progress while y and z are
		// kept. The loop ends when isDone is true.
		while (!async.isDone) {
			var auxScale = LoadingBar.GetComponent<RectTransform>().localScale;
			auxScale.x = async.progress;
			LoadingBar.GetComponent<RectTransform>().localScale = auxScale;
			yield return null;
		}
	}
}
