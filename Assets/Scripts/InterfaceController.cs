/*
 * Keeps the in-game HUD and game-over panel in step with the run and holds the pause state. Awake
 * looks up every text, bar and icon by name under the "Canvas" object, so those objects must exist
 * with those names before anything else here is called. The setters then only write numbers,
 * colors and bar scales into them. Pause and PauseByButton set a flag that other scripts poll
 * through IsGamePaused and also drive Time.timeScale, while Start hides the punk-item objective
 * unless steampunk items mode is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceController : MonoBehaviour {

	private RectTransform m_recxformHealthBar;
	private RectTransform m_recxformXPBar;
	private GameObject m_goXPBarNumber;
	[HideInInspector]
	private Text m_textRunDistance;
	private Text m_textDistanceNumber_GameOver;
	private Text m_textMessagesDeliveredNumber_GameOver;
	private Text m_textCoinsNumber;
	private Text m_textCoinsPunkNumber;
	private Text m_textRunDistanceObjective;
	private Text m_textMessagesObjective;
	private Text m_textPunkItemsObjective;
	private GameObject m_goPunkItemsObjectiveIcon;
	private Text m_textCoinsNumber_GameOver;
	private Text m_textCoinsPunkNumber_GameOver;
	private GameObject m_goMessage1Icon;
	private GameObject m_goMessage2Icon;
	private GameObject m_goMessage3Icon;
	public Sprite PauseSprite;
	private Image m_imagePauseButton;
	public AudioClip clipButton;

	private GameObject m_goPanelPause;
	private const string m_sXTPrefix = "InterfaceController";

	/// <summary>
	/// Read through IsGamePaused, which hazards check every frame to freeze movement and audio
	/// fading.
	/// </summary>
	private bool m_bGamePaused = false;
	/// <summary>
	/// Only Pause writes this; PauseByButton leaves it unchanged, so IsGamePausedByGameOver
	/// reflects the bGameOver of the last Pause call.
	/// </summary>
	private bool m_bGameOver = false;

	private void Awake()
	{
		// "Panel Interface" holds the running HUD and "Panel Game Over/Panel" the end screen; each
		// later lookup searches inside one of these or the whole canvas.
		GameObject oPrincipalCanvas = GameObject.Find ("Canvas");

		GameObject oPanelInterface = TPManagedDLL.PMUtils.FindObjectInChildren (oPrincipalCanvas, "Panel Interface", false, false, true);
		GameObject oPanelGameOver = TPManagedDLL.PMUtils.FindObjectInChildren (oPrincipalCanvas, "Panel Game Over/Panel", false, false, true);

		m_recxformHealthBar = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "LifeBar", false, false, true).GetComponent<RectTransform> ();
		m_recxformXPBar = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "XPBar", false, false, true).GetComponent<RectTransform> ();
		
		m_goXPBarNumber = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "XPNumber", false, false, true);
		
		m_textRunDistance = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "RunDistance", true, false, true).GetComponent<Text> ();

		m_textCoinsNumber = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "CoinsText", true, false, true).GetComponent<Text> ();
		m_textCoinsPunkNumber = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "CoinsPunkText", true, false, true).GetComponent<Text> ();

		m_goMessage1Icon = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "MessageIcon1", true, false, true);
		m_goMessage2Icon = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "MessageIcon2", true, false, true);
		m_goMessage3Icon = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "MessageIcon3", true, false, true);
		
		m_imagePauseButton = TPManagedDLL.PMUtils.FindObjectInChildren (oPrincipalCanvas, "Button Pause", true, false, true).GetComponent<Image> ();
		
		//Objectivos
		m_textRunDistanceObjective = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "RunDistanceObjective", false, false, true).GetComponent<Text> ();
		m_textMessagesObjective = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "MessagesDeliveredNumber", false, false, true).GetComponent<Text> ();
		m_textPunkItemsObjective = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "PunkItemsNumber", false, false, true).GetComponent<Text> ();
		m_goPunkItemsObjectiveIcon = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "PunkItemsIcon", false, false, true);

		// All three objective icons and texts are switched on here; because Awake runs before
		// Start, Start can then hide the punk-item pair in normal mode.
		TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "ObjectiveDistanceIcon", false, false, true).SetActive(true);
		m_textRunDistanceObjective.gameObject.SetActive(true);

		TPManagedDLL.PMUtils.FindObjectInChildren (oPanelInterface, "ObjectiveMessagesIcon", false, false, true).SetActive(true);
		m_textMessagesObjective.gameObject.SetActive(true);

		m_goPunkItemsObjectiveIcon.SetActive(true);
		m_textPunkItemsObjective.gameObject.SetActive(true);

		m_goPanelPause = TPManagedDLL.PMUtils.FindObjectInChildren (oPrincipalCanvas, "Panel Pause", false, false, true);

		m_textDistanceNumber_GameOver = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelGameOver, "Distance", false, false, true).GetComponent<Text> ();
		m_textMessagesDeliveredNumber_GameOver = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelGameOver, "TotalMensajesNumber", true, false, true).GetComponent<Text> ();
		m_textCoinsNumber_GameOver = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelGameOver, "PlayerCoinsNumber", false, false, true).GetComponent<Text> ();
		m_textCoinsPunkNumber_GameOver = TPManagedDLL.PMUtils.FindObjectInChildren (oPanelGameOver, "PlayerCoinsPunkNumber", false, false, true).GetComponent<Text> ();

	}

	// Use this for initialization
	void Start ()
	{
		TPManagedDLL.XTrace4.XTRACEF ("Game", m_sXTPrefix, "=>InterfaceController::Start InSteampunkItemsMode={0}", TPGameManager.IsInSteampunkItemsMode ());
		
		//Modo Normal
		if (TPGameManager.IsInSteampunkItemsMode () == false) {
			// Outside steampunk items mode the punk-item objective stays hidden; SetUIObjectives
			// turns it back on only in that mode.
			m_goPunkItemsObjectiveIcon.SetActive (false);
			m_textPunkItemsObjective.gameObject.SetActive (false);
		}
	}

	#region PAUSE
	/// <summary>
	/// Pause the specified bPause and bGameOver.
	/// </summary>
	/// <param name="bPause">If set to <c>true</c> b pause.</param>
	/// <param name="bGameOver">If set to <c>true</c> b game over.</param>
	public void Pause (bool bPause, bool bGameOver = false)
	{
		// Needs an AudioSource on this object to play the button clip. Time.timeScale 0 freezes
		// time-scaled updates and makes Time.deltaTime 0, and 1 restores normal speed; unlike
		// PauseByButton this does not show the pause panel.
		TPManagedDLL.XTrace4.XTRACEF ("Game", m_sXTPrefix, "#>InterfaceController::Pause bPause={0} bGameOver={1}", bPause, bGameOver);
		m_bGameOver = bGameOver;
		GetComponent<AudioSource> ().clip = clipButton;
		GetComponent<AudioSource> ().Play ();
		m_bGamePaused = bPause;

		if (m_bGamePaused == true)
			Time.timeScale = 0.0f;
		else
			Time.timeScale = 1.0f;
	}
	
	public void PauseByButton (bool bPause)
	{
		TPManagedDLL.XTrace4.XTRACEF ("Game", m_sXTPrefix, "#>InterfaceController::PauseByButton {0}", bPause);
		GetComponent<AudioSource> ().clip = TPManagedDLL.Singleton<GameSounds>.Instance.soundPause;
		GetComponent<AudioSource> ().Play ();
		
		m_bGamePaused = bPause;
		
		if (m_bGamePaused == true)
		{
			m_goPanelPause.SetActive (true);
			// With overrideSprite null the button shows its own sprite while paused; PauseSprite
			// is shown while the game runs.
			m_imagePauseButton.overrideSprite = null;
			Time.timeScale = 0.0f;
		}
		else
		{
			m_goPanelPause.SetActive (false);
			m_imagePauseButton.overrideSprite = PauseSprite;
			Time.timeScale = 1.0f;
		}
		
	}
	
	public bool IsGamePaused()
	{
		return m_bGamePaused;
	}
	
	/// <summary>
	/// True only while paused and the last Pause call set bGameOver.
	/// </summary>
	public bool IsGamePausedByGameOver()
	{
		return (m_bGamePaused == true) && (m_bGameOver == true);
	}
	#endregion

	public void NewRecord ()
	{
		// Only logs; no UI changes here.
		TPManagedDLL.XTrace4.XTRACEX ("Game", m_sXTPrefix, "=<NewRecord");
	}

	public void SetUIObjectives (int iMessagesSent, int iPunkItemsGot)
	{
		TPManagedDLL.XTrace4.XTRACEF ("Game", m_sXTPrefix, "#:InterfaceController::SetUIObjectives {0} {1}", iMessagesSent, iPunkItemsGot);

		// The objective targets are read from TPGameManager again on every call.
		int iDistance = TPGameManager.GetLevelObjectiveDistance (-1);
		int iMessages = TPGameManager.GetLevelObjectiveMessages (-1);
		int iPunkItems = TPGameManager.GetLevelObjectivePunkItems (-1);
		
		m_textRunDistanceObjective.text = iDistance.ToString ();
		// Distance text turns green once its objective is done; this method never sets the color
		// back.
		if (TPGameManager.IsDistanceObjectiveAccomplished (-1))
			m_textRunDistanceObjective.color = new Color (0.2f, 0.8f, 0.2f);
		
		m_textMessagesObjective.text = iMessagesSent.ToString () + "/" + iMessages.ToString ();
		// Green when the count reaches the target or TPGameManager already marks it done, yellow
		// within two of it; with a target of 5, 5 sent is green, 3 or 4 yellow, and 2 keeps
		// whatever color the text had.
		if ((iMessagesSent >= iMessages) || TPGameManager.IsMessagesObjectiveAccomplished (-1))
			m_textMessagesObjective.color = new Color (0.2f, 0.8f, 0.2f);
		else if ((iMessagesSent >= iMessages - 2))
			m_textMessagesObjective.color = new Color (0.6f, 0.6f, 0.2f);

		if (TPGameManager.IsInSteampunkItemsMode () == true) {
			m_goPunkItemsObjectiveIcon.SetActive (true);
			m_textPunkItemsObjective.gameObject.SetActive (true);

			// Same scheme as messages: with a target of 4, "2/4" turns yellow and "4/4" green.
			m_textPunkItemsObjective.text = iPunkItemsGot.ToString () + "/" + iPunkItems.ToString ();
			if ((iPunkItemsGot >= iPunkItems) || TPGameManager.IsPunkItemsObjectiveAccomplished (-1))
				m_textPunkItemsObjective.color = new Color (0.2f, 0.8f, 0.2f);
			else if ((iPunkItemsGot >= iPunkItems - 2))
				m_textPunkItemsObjective.color = new Color (0.6f, 0.6f, 0.2f);
		}
	}

	/// <summary>
	/// This and the setters below write the integer as text into a label found in Awake.
	/// </summary>
	public void SetUIRunDistance (int value)
	{
		m_textRunDistance.text = value.ToString ();
	}

	public void SetDistanceGameOver (int value)
	{
		m_textDistanceNumber_GameOver.text = value.ToString ();
	}

	public void SetCoinsText (int value)
	{
		m_textCoinsNumber.text = value.ToString ();
	}

	public void SetCoinsTextGameOver (int value)
	{
		m_textCoinsNumber_GameOver.text = value.ToString ();
	}

	public void SetPunkCoinsText (int value)
	{
		m_textCoinsPunkNumber.text = value.ToString ();
	}

	public void SetPunkCoinsTextGameOver (int value)
	{
		m_textCoinsPunkNumber_GameOver.text = value.ToString ();
	}

	public void SetUIMessages (int value)
	{
		TPManagedDLL.XTrace4.XTRACEX ("Game", m_sXTPrefix, "=<SetUIMessages " + value);

		TPManagedDLL.FXBouncingUI oIcon1Bouncer = m_goMessage1Icon.GetComponent<TPManagedDLL.FXBouncingUI>();
		TPManagedDLL.FXBouncingUI oIcon2Bouncer = m_goMessage2Icon.GetComponent<TPManagedDLL.FXBouncingUI>();
		TPManagedDLL.FXBouncingUI oIcon3Bouncer = m_goMessage3Icon.GetComponent<TPManagedDLL.FXBouncingUI>();

		// Shows one icon per held message, up to three; reaching three bounces all icons for 2.5
		// seconds, while 2 or 1 bounces only the newest icon. Values outside 0 to 3 leave the
		// icons as they are.
		if (value == 3) {
			m_goMessage1Icon.SetActive (true);
			m_goMessage2Icon.SetActive (true);
			m_goMessage3Icon.SetActive (true);
			oIcon1Bouncer.InitEffectWithDuration(2.5f);
			oIcon2Bouncer.InitEffectWithDuration(2.5f);
			oIcon3Bouncer.InitEffectWithDuration(2.5f);
		} else if (value == 2) {
			m_goMessage1Icon.SetActive (true);
			m_goMessage2Icon.SetActive (true);
			m_goMessage3Icon.SetActive (false);
			oIcon2Bouncer.InitEffect();
		} else if (value == 1) {
			m_goMessage1Icon.SetActive (true);
			m_goMessage2Icon.SetActive (false);
			m_goMessage3Icon.SetActive (false);
			oIcon1Bouncer.InitEffect();
		} else if (value == 0) {
			m_goMessage1Icon.SetActive (false);
			m_goMessage2Icon.SetActive (false);
			m_goMessage3Icon.SetActive (false);
		}
	}

	public void SetDeliveredMessagesGameOver (int iDeliveredMessages)
	{
		m_textMessagesDeliveredNumber_GameOver.text = iDeliveredMessages.ToString ();
	}

	public void SetUIPlayerXPLevel (int iPlayerXPLevel, int iPlayerXPIntraLevel, bool bDeGolpe)
	{
		// The intra-level value is read as a percentage: 45 gives an x scale of 0.45 while y and z
		// stay as they are; bDeGolpe is passed straight to BarController.SetScale.
		Vector3 vec3xformXPBarScale = new Vector3 (iPlayerXPIntraLevel / 100.0f, m_recxformXPBar.localScale.y, m_recxformXPBar.localScale.z);
		m_recxformXPBar.GetComponent<BarController>().SetScale (vec3xformXPBarScale, bDeGolpe);
		m_goXPBarNumber.GetComponent<Text>().text = iPlayerXPLevel.ToString();
	}
	public void BounceUIPlayerXPLevel()
	{
		// Replays the bounce effect on the level number, independent of SetUIPlayerXPLevel.
		m_goXPBarNumber.GetComponent<TPManagedDLL.FXBouncingUI> ().InitEffect ();
	}

	public void SetUIPlayerHealth (int iPlayerHealth, bool deGolpe = false)
	{
		// Health is read as a percentage of a full bar; dividing by 100.0f keeps the fraction, so
		// 75 gives 0.75 rather than the integer result 0.
		float fScale = iPlayerHealth / 100.0f;
		Vector3 vec3xformHealthBarScale = new Vector3 (fScale, m_recxformHealthBar.localScale.y, m_recxformHealthBar.localScale.z);
		m_recxformHealthBar.GetComponent<BarController>().SetScale (vec3xformHealthBarScale, deGolpe);
	}
}
