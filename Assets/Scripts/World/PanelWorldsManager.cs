/*
 * Runs the world-selection panel. Start finds the play button, the RetosIconsManager and the
 * GameMenuController, and writes coins, punk coins and XP level into Text children. It then sets
 * up the dialog system with the two character groups and lets TPGameManager decide whether to show
 * a dialog; OnDestroy finalizes that system. World button presses toggle the selected world and
 * the play button, and the play button hands that world to TPGameManager and starts its level. The
 * press, hover and play handlers do nothing while a dialog is active.
 */
using UnityEngine;
using UnityEngine.UI;
using TPManagedDLL;

public class PanelWorldsManager : MonoBehaviour {

	/// <summary>
	/// -1 means that no world is selected.
	/// </summary>
	int m_iSelectedWorld;
	/// <summary>
	/// Keeps the value from the last selection, because deselecting clears only m_iSelectedWorld.
	/// </summary>
	string m_sSelectedWorldName;
	GameMenuController m_oGameMenuController;
	GameObject m_oPlayButton;
	RetosIconsManager m_oRetosIconManager;

	UIDlgCharacter m_oUIDialogCharacterAntagonist;
	UIDlgCharacter m_oUIDialogCharacterProtagonist;
	private const string m_sXTPrefix = "TPGameManager";

	// Use this for initialization
	void Start () {
		XTrace4.XTRACEX ("Game", m_sXTPrefix, "#>PanelWorldsManager::Start");
		m_iSelectedWorld = -1;
		m_oPlayButton = PMUtils.FindObjectInChildren ( this.gameObject, "ButtonPlay" );
		m_oRetosIconManager = PMUtils.FindObjectInChildren ( this.gameObject, "RetosIcons" ).GetComponent<RetosIconsManager>();
		m_oGameMenuController = GameObject.Find ("GameMenuController").GetComponent<GameMenuController> ();

		int iCoins = TPGameManager.GetPlayerCurrentCoins ();
		int iCoinsPunk = TPGameManager.GetPlayerCurrentCoinsPunk ();
		int iXPLevel = TPGameManager.GetPlayerXPLevel ();

		PMUtils.FindObjectInChildren ( this.gameObject, "Money", true ).GetComponent<Text>().text = iCoins.ToString();
		PMUtils.FindObjectInChildren ( this.gameObject, "MoneyPunk", true ).GetComponent<Text>().text = iCoinsPunk.ToString();
		PMUtils.FindObjectInChildren ( this.gameObject, "XPLevel", true ).GetComponent<Text>().text = iXPLevel.ToString();

		m_oUIDialogCharacterAntagonist = PMUtils.FindObjectInChildren ( this.gameObject, "UIAntagonistGroup", true ).GetComponent<UIDlgCharacter>();
		m_oUIDialogCharacterProtagonist = PMUtils.FindObjectInChildren ( this.gameObject, "UIProtagonistGroup", true ).GetComponent<UIDlgCharacter>();


		TPGameManager.InitSceneUIDialogSystem (m_oUIDialogCharacterProtagonist, m_oUIDialogCharacterAntagonist);
		// Comprobamos si hay que mostrar algún diálogo al entrar al mapa
		TPGameManager.CheckIfShowDialog ();
	}

	// Used for exiting the dialogs manager
	void OnDestroy () {
		// Pairs with InitSceneUIDialogSystem in Start.
		XTrace4.XTRACEX( "#>PanelWorldsManager::OnDestroy" );
		TPGameManager.FinalizeSceneUIDialogSystem ();
	}

	public int GetSelectedWorld() {
		return m_iSelectedWorld;
	}

	public void OnWorldButtonPressed ( int iWorld, string sLevelName )
	{
		XTrace4.XTRACEF( "Game", m_sXTPrefix, "#>PanelWorldsManager::OnWorldButtonPressed World={0} LevelName={1} (IsInDialog={2})",
			iWorld.ToString(), sLevelName, TPGameManager.IsInDialog ().ToString() );

		// No se puede hacer nada con los World Buttons 
		if ( TPGameManager.IsInDialog () ) {
			return;
		}

		// Pressing the selected world again deselects it: pressing world 2 twice leaves -1 and
		// hides the play button.
		if ( iWorld == m_iSelectedWorld ) {
			m_iSelectedWorld = -1;
			m_oPlayButton.SetActive ( false );
		} else {
			m_iSelectedWorld = iWorld;
            m_sSelectedWorldName = sLevelName;
            m_oPlayButton.SetActive ( true );
			m_oRetosIconManager.SetHightlightedWorld ( iWorld, true );

		}
	}

	public void OnWorldButtonHighlighted ( int iWorld, bool bHighlighted )
	{
		// No se puede hacer nada con los World Buttons 
		if ( TPGameManager.IsInDialog () ) {
			return;
		}
		// Hovering highlights or unhighlights a world without changing the selection.
		m_oRetosIconManager.SetHightlightedWorld ( iWorld, bHighlighted );
	}

	public void OnPlayButtonPressed () {
		XTrace4.XTRACEF( "Game", m_sXTPrefix, "#>PanelWorldsManager::OnPlayButtonPressed SelectedWorld={0} SelectedLevelName={1} (IsInDialog={2})",
			m_iSelectedWorld.ToString(), m_sSelectedWorldName, TPGameManager.IsInDialog ().ToString() );

		// No se puede hacer nada con los World Buttons 
		if ( TPGameManager.IsInDialog () ) {
			return;
		}

		// The play button is activated only when a world is selected, and world 0 loads "level 1".
		TPGameManager.SetCurrentLevel (m_iSelectedWorld, m_sSelectedWorldName);
		TPGameManager.SetWorldWasUnlocked (m_iSelectedWorld);
		
		m_oGameMenuController.Status (false);
		m_oGameMenuController.PlayFromMap ("level " + (m_iSelectedWorld+1), false );
	}

	// Update is called once per frame
	void Update () {
	}
}
