/*
 * Queues and sequences dialogs between a protagonist and an antagonist UI character within one
 * scene. InitSceneUIDialogSystem supplies both characters. A request such as BeginEndOfLevelDialog
 * or StartOfPunkItemsObjectiveDialog only records a wanted ID and which side speaks it.
 * DialogManagerUpdate then starts that dialog once no other modal screen message is up, marking
 * the screen as a dialog modal. EndCurrentDlgCharacter advances the intro chain or the
 * end-of-level chain, and once no character is in a dialog it clears the modal state, leaving the
 * level after an end-of-level dialog.
 */
using UnityEngine;
using TPManagedDLL;

public class TPGameDialogManager
{
	/// <summary>
	/// Step counter for the six scripted intro lines in CheckIfShowDialog; values 0 to 5 choose the
	/// next line, and 6 or more choose none.
	/// </summary>
	private int m_iDialogState;
	private bool m_bInitializedDlgScene;
	private bool m_bWantToStartDlg;
	private string m_sDialogWanted;
	private bool m_bWantProtagonist;
	/// <summary>
	/// ID of the running end-of-level dialog; CheckIfShowDialog steps its trailing digit to reach
	/// each next line.
	/// </summary>
	private string m_sCurrentDialogID;
	private bool m_bInEndOfLevelDialog;
	private UIDlgCharacter m_goAntagonist;
	private UIDlgCharacter m_goProtagonist;
	    
	private const string m_sXTPrefix = "TPGameDialogManager";

    public TPGameDialogManager()
	{
	}
		
	public void InitializeDialogManager()
	{
		XTrace4.XTRACEX("Game",m_sXTPrefix,"#>InitializeDialogManager");
		m_iDialogState = 0;
		m_bInitializedDlgScene = false;
		m_bWantToStartDlg = false;
		m_bInEndOfLevelDialog = false;
		m_bWantProtagonist = false;
	}

	public void SetDialogState(int iDlgState)
	{
		XTrace4.XTRACEF("Game",m_sXTPrefix,"#>SetDialogState {0}",iDlgState);		
		m_iDialogState = iDlgState;
	}
	
	public int GetDialogState()
	{
		XTrace4.XTRACEF("Game",m_sXTPrefix,"#>GetDialogState {0}",m_iDialogState);		
		return m_iDialogState;
	}

	/// <summary>
	/// Tries the protagonist first, then the antagonist, and returns true only when one of them was
	/// in a dialog and received the press.
	/// </summary>
	public bool OnPressedDlgContinue()
	{
		if (!m_bInitializedDlgScene)
			return false;
		if (m_goAntagonist == null && m_goProtagonist == null)
			return false;
		if (m_goProtagonist != null)
		{
			if (m_goProtagonist.IsInDialog())
			{
				m_goProtagonist.OnPressedContinue();
				return true;
			}
		}
		if (m_goAntagonist != null)
		{
			if (m_goAntagonist.IsInDialog())
			{
				m_goAntagonist.OnPressedContinue();
				return true;
			}
		}
		return false;
	}
	
	public void DialogManagerUpdate(float fDeltaTime)
	{
		if (!m_bInitializedDlgScene)
			return;
		
		if (m_bWantToStartDlg)
		{
			// m_bWantToStartDlg stays set, so the request is retried on every update until the
			// other modal closes.
			if (TPGameManager.IsInModalScreenMessage())
			{
				// Wait until the other modal message is closed.
				return;
			}
			
			// Kept as the starting point that CheckIfShowDialog increments for the end-of-level
			// chain.
			m_sCurrentDialogID = m_sDialogWanted;
			m_bWantToStartDlg = false;
			
			if (m_bWantProtagonist)
			{
				if (m_goProtagonist == null)
				{
					XTrace4.XTRACEX(XTrace4.EVerbosity.Fatal,"Game",m_sXTPrefix,"#?WARNING: DialogManagerUpdate with m_goProtagonist==null && m_bWantToStartDlg");
				}
				else
				{
					TPGameManager.SetInModalScreenMessage(TPGameManager.TPModalMessageType.eUIDialog);
					m_goProtagonist.StartUIDlgCharacter(m_sDialogWanted,0.5f);
				}
				// Reset even when the protagonist is missing; the request is then dropped, since
				// m_bWantToStartDlg was already cleared.
				m_bWantProtagonist = false;
			}
			else
			{
				if (m_goAntagonist == null)
				{
					XTrace4.XTRACEX(XTrace4.EVerbosity.Fatal,"Game",m_sXTPrefix,"#?WARNING: DialogManagerUpdate with m_goAntagonist==null && m_bWantToStartDlg");
				}
				else
				{
					TPGameManager.SetInModalScreenMessage(TPGameManager.TPModalMessageType.eUIDialog);
					m_goAntagonist.StartUIDlgCharacter(m_sDialogWanted,0.5f);
				}
			}
		}
	}

	public void InitSceneUIDialogSystem(UIDlgCharacter goProtagonist,UIDlgCharacter goAntagonist)
	{
		XTrace4.XTRACEX("Game",m_sXTPrefix,"#>InitSceneUIDialogSystem");
		// A repeated init only logs, and the earlier characters are replaced.
		if (m_bInitializedDlgScene)
			XTrace4.XTRACEX(XTrace4.EVerbosity.Log,"Game",m_sXTPrefix,"#!ERROR: m_bInitializedDlgScene!=false");		
		m_bInitializedDlgScene = true;
		m_goAntagonist = goAntagonist;
		m_goProtagonist = goProtagonist;
		m_bWantToStartDlg = false;
		m_bInEndOfLevelDialog = false;
		m_bWantProtagonist = false;
	}
	
	public void FinalizeSceneUIDialogSystem()
	{
		XTrace4.XTRACEX("Game",m_sXTPrefix,"#<FinalizeSceneUIDialogSystem");		
		
		if (!m_bInitializedDlgScene)
			XTrace4.XTRACEX(XTrace4.EVerbosity.Log,"Game",m_sXTPrefix,"#!ERROR: m_bInitializedDlgScene==false");
		m_bInitializedDlgScene = false;
		// With the flag cleared and the references null, IsInDialog and OnPressedDlgContinue
		// return false and DialogManagerUpdate does nothing until the next init.
		m_goAntagonist = null;
		m_goProtagonist = null;
	}
	
	public void BeginEndOfLevelDialog(int iNLevel)
	{
		XTrace4.XTRACEX("Game",m_sXTPrefix,"#>BeginEndOfLevelDialog");
		if (m_goAntagonist == null)
		{
			XTrace4.XTRACEX(XTrace4.EVerbosity.Fatal,"Game",m_sXTPrefix,"#?WARNING: BeginEndOfLevelDialog with m_goAntagonist==null");
		}
		else
		{
	        // @WORKAROUND: change end of level message
	        m_sDialogWanted = "DlgEndLevel" + iNLevel + "0"; 
	        m_bWantToStartDlg = true;
	        m_bInEndOfLevelDialog = true;
	        m_bWantProtagonist = false;  
		}
	}
	
    public void StartOfPunkItemsObjectiveDialog()
	{
		XTrace4.XTRACEX("Game",m_sXTPrefix,"#>StartOfPunkItemsObjectiveDialog");
		if (m_goProtagonist == null)
		{
			XTrace4.XTRACEX(XTrace4.EVerbosity.Fatal,"Game",m_sXTPrefix,"#?WARNING: StartOfPunkItemsObjectiveDialog with m_goProtagonist==null");
		}
		else
		{
            m_sDialogWanted = "DlgStartPunkItemsObjective"; 			
	        m_bWantProtagonist = true;
	        m_bWantToStartDlg = true;
	        m_bInEndOfLevelDialog = false;  
		}
	}

	public void CheckIfShowDialog()
	{
		XTrace4.XTRACEX("Game",m_sXTPrefix,"#>CheckIfShowDialog");
		// Both characters are needed, because the chains alternate between them.
		if (m_goAntagonist == null || m_goProtagonist == null)
			return;
		if (!m_bInitializedDlgScene)
			return;
			
		// Each call advances the intro chain by at most one line.
		if (m_iDialogState == 0)
		{
			m_goProtagonist.StartUIDlgCharacter("DlgProta01",0.0f);
			m_iDialogState++;
		}
		else
		if (m_iDialogState == 1)
		{
			m_goAntagonist.StartUIDlgCharacter("DlgAntag01",0.0f);
			m_iDialogState++;
		}
		else
		if (m_iDialogState == 2)
		{
			m_goProtagonist.StartUIDlgCharacter("DlgProta11",0.0f);
			m_iDialogState++;
		}
		else
		if (m_iDialogState == 3)
		{
			m_goAntagonist.StartUIDlgCharacter("DlgAntag11",0.0f);
			m_iDialogState++;
		}
		else
		if (m_iDialogState == 4)
		{
			m_goProtagonist.StartUIDlgCharacter("DlgProta21",0.0f);
			m_iDialogState++;
		}
		else
		if (m_iDialogState == 5)
		{
			m_goAntagonist.StartUIDlgCharacter("DlgAntag21",0.0f);
			m_iDialogState++;
		}			

		// Runs on every call while the end-of-level flag is set, even in a call where an intro
		// line was also started above.
		if (m_bInEndOfLevelDialog)
		{
			// Start the alternating dialog
			int iLen = m_sCurrentDialogID.Length;
			bool bContinueDialog = true;
			int iDlgStep = 0;
			if (iLen>0)
			{
				char cLetter = m_sCurrentDialogID[iLen-1];			
				if (char.IsDigit(cLetter))
				{
					// This stores the character code, not the digit's value. Parity still matches
					// because '0' is 48. For example, '0' becomes 49, which is '1'; that is odd,
					// so the protagonist speaks, then '2' (50) goes to the antagonist.
					iDlgStep = cLetter;
					iDlgStep++;
					cLetter = (char)iDlgStep;
					m_sCurrentDialogID = m_sCurrentDialogID.Substring(0,iLen-1) + cLetter;

                    {
						string sDlgCheck = PMLocTextManager.GetLocalizedText(m_sCurrentDialogID,true);
						// A missing localized entry comes back as this marker, which ends the
						// chain.
						if (sDlgCheck == "#?**")
						{
							// End of dialog
							bContinueDialog = false;
						}
					}
				}
			}
			if (bContinueDialog)
			{
				if (((iDlgStep & 1)) == 1)
				{
					m_goProtagonist.StartUIDlgCharacter(m_sCurrentDialogID,0.0f);
				}
				else
				{
					m_goAntagonist.StartUIDlgCharacter(m_sCurrentDialogID,0.0f);
				}
			}
		}			
	}
	
	/// <summary>
	/// The next line is started before the check, so the dialog only counts as finished when no
	/// follow-up line was begun.
	/// </summary>
	public void EndCurrentDlgCharacter()
	{
		CheckIfShowDialog();
		if (!IsInDialog())
		{
			// Dialog finished.
			TPGameManager.SetInModalScreenMessage(TPGameManager.TPModalMessageType.eNone);

			if (m_bInEndOfLevelDialog)
			{
				// @WORKAROUND: Exit level automatically
		        TPGameManager.ExitCurrentLevel(TPGameManager.TPSceneDesiredPanel.eWorldMap);
			}
		}
	}
	
	public bool IsInDialog()
	{
		if (!m_bInitializedDlgScene)
			return false;
		if (m_goAntagonist == null && m_goProtagonist == null)
			return false;
		if (m_goProtagonist != null && m_goAntagonist != null)
		{
			// The non-short-circuit | queries both characters; the result is true if either is
			// still speaking.
			return m_goProtagonist.IsInDialog() | m_goAntagonist.IsInDialog();
		}
		else
		if (m_goProtagonist != null)
		{
			return m_goProtagonist.IsInDialog();
		}
		else
		{
			return m_goAntagonist.IsInDialog();
		}
	}
}
