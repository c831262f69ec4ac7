/*
 * Animates a ribbon that announces a completed objective. StartObjectiveCompleteFX resets the
 * ribbon to its rest height, picks an icon by objective type, shows a localized heading, stores
 * the objective text and enables the background fade. Update then steps a state machine each
 * frame: phase 1 slides the ribbon up to Y 0 while darkening the fade, phase 2 swaps in the stored
 * text and pulses its scale for four seconds, and phase 3 slides it back down and clears the fade.
 * Start must run first, since it finds the ribbon and its children. Callers poll CheckIfFinished
 * to learn when the effect is over.
 */
using UnityEngine;
using UnityEngine.UI;

using TPManagedDLL; // to be able to use DLL operations

public class UIObjectiveComplete : MonoBehaviour {
	private Sprite m_oSpriteDistanceObjective;
	private Sprite m_oSpriteMessagesObjective;
	private Sprite m_oSpritePunkItemsObjective;

	private GameObject m_oRibbon;
	private Image m_oImageIcon;
	private Text m_oObjectiveText;
	private string m_sTextToShow;
	private Image m_oBackgFade;

	private const float cfK = 200f; // Sping constant: for horizontal movements and Zoom (anti-bounce)
	private const float cfInitialVel = 500f;
	private const float cfInitialAccel = 1.0f;

	private enum TPObjectiveCompleteMessageState
	{
		eFXInactive = 0, 
		eFXPhase1,
		eFXPhase2,
		eFXPhase3,
		eFXFinished
	};

	private TPObjectiveCompleteMessageState m_eState;
	private float m_fFXPhaseCurrentTime;
	private float m_fVelocity;
	private float m_fPosY;

	/// <summary>
	/// Start replaces this with the ribbon's own local Y. The phase math expects it to be negative:
	/// it divides by -m_fInitialY, and phase 1 ends when Y passes 0.
	/// </summary>
	private float m_fInitialY = -492f;


	// Use this for initialization
	void Start () {
		m_oSpriteDistanceObjective = Resources.Load<Sprite>("UI/ObjectiveIcons/RetosDistanciaIcon");
		m_oSpriteMessagesObjective = Resources.Load<Sprite>("UI/ObjectiveIcons/RetosMensajesIcon");
		m_oSpritePunkItemsObjective = Resources.Load<Sprite>("UI/ObjectiveIcons/RetosTrofeosIcon");

		m_eState = TPObjectiveCompleteMessageState.eFXInactive;
		m_oRibbon = PMUtils.FindObjectInChildren(gameObject, "Ribbon", false, false, true, false);
		m_oImageIcon = PMUtils.FindObjectInChildren(m_oRibbon, "ObjectiveIcon", false, false, true, false).GetComponent<Image>();
		m_oObjectiveText = PMUtils.FindObjectInChildren(m_oRibbon, "ObjectiveText", false, false, true, false).GetComponent<Text>();
		m_fInitialY = m_oRibbon.transform.localPosition.y;
		m_oBackgFade = gameObject.GetComponent<Image>();

		if (m_oBackgFade == null)
		{
			XTrace4.XTRACEX("#!m_oBackgFade = null");			
		}
		else
		{
			m_oBackgFade.color = Color.clear;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Unscaled time keeps the effect moving even when Time.timeScale is zero.
		float fDeltaTime = Time.unscaledDeltaTime; // put here in case you want to make an FPS-independent code

		switch (m_eState)
		{
		// Finished lasts one frame and then becomes inactive, repeating the reset; CheckIfFinished
		// counts both states as done.
		case TPObjectiveCompleteMessageState.eFXFinished:

			m_eState = TPObjectiveCompleteMessageState.eFXInactive;
			m_oRibbon.transform.localPosition = new Vector3(0f, m_fInitialY);
			m_oBackgFade.color = Color.clear;
			m_oBackgFade.enabled = false;
			break;

		case TPObjectiveCompleteMessageState.eFXPhase1:

			// Speed is proportional to the remaining distance, so the ribbon eases into place; the
			// floor of 1 keeps it moving until Y crosses 0. For example, at Y -492 the velocity is
			// 246, and at 60 fps one step moves 246 * 0.0167 * 10 ≈ 41 units.
			m_fVelocity = Mathf.Max(cfInitialAccel, -m_fPosY * 0.5f);
			m_fPosY += m_fVelocity * fDeltaTime * 10f;

			// Fade alpha rises as the ribbon nears 0 and is capped at 0.75 by the 0.25 floor. At Y
			// = initial the alpha is 0; at half way it is 0.5.
			float f = 1f - Mathf.Max(0.25f, (-m_fPosY) / (-m_fInitialY));
			m_oBackgFade.color = new Color(0, 0, 0, f);

			// Clamp any overshoot to exactly 0. Only here does the localized heading give way to
			// the objective text.
			if (m_fPosY > 0)
			{
				m_fPosY = 0f;
				m_fVelocity = 0f;
				m_eState = TPObjectiveCompleteMessageState.eFXPhase2;
				m_fFXPhaseCurrentTime = 0f;
				m_oObjectiveText.text = m_sTextToShow;
			}

			// Update Icon during the FX Phase 1
			m_oRibbon.transform.localPosition = new Vector3(0f, m_fPosY);
			break;

		case TPObjectiveCompleteMessageState.eFXPhase2:

			m_fFXPhaseCurrentTime += fDeltaTime;
			float fProgressDuringFXPhase2 = m_fFXPhaseCurrentTime / 4f; // between 0 and 1
			// The pulse amplitude of 0.25 shrinks linearly to 0 over the four seconds; at t = 2 s
			// the scale swings between 0.875 and 1.125.
			float fTextSize = 1 + Mathf.Sin(m_fFXPhaseCurrentTime * 10f) * 0.25f * (1 - fProgressDuringFXPhase2);
			m_oObjectiveText.transform.localScale = new Vector3(fTextSize, fTextSize);

			if (m_fFXPhaseCurrentTime > 4f)
			{
				m_eState = TPObjectiveCompleteMessageState.eFXPhase3;
				m_fFXPhaseCurrentTime = 0f;
				m_oObjectiveText.transform.localScale = Vector3.one; // restore size one
			}
			break;

		case TPObjectiveCompleteMessageState.eFXPhase3:

			// Going down, the speed is at least 150 and grows with the distance below 0, scaled by
			// 7 per second.
			m_fVelocity = Mathf.Max(150f, -m_fPosY);
			m_fPosY -= m_fVelocity * fDeltaTime * 7f;

			float f3 = 1f - Mathf.Max(0.25f, (-m_fPosY) / (-m_fInitialY));
			m_oBackgFade.color = new Color(0, 0, 0, f3);

			// Once past the rest height, snap to it and hide the fade before the finished state
			// does the final reset.
			if (m_fPosY < m_fInitialY)
			{
				m_fPosY = m_fInitialY;
				m_fVelocity = 0f;
				m_eState = TPObjectiveCompleteMessageState.eFXFinished;
				m_fFXPhaseCurrentTime = 0f;
				m_oBackgFade.color = Color.clear;
				m_oBackgFade.enabled = false;
			}

			// Update Icon during the FX Phase 3
			m_oRibbon.transform.localPosition = new Vector3(0f, m_fPosY);
			break;
		}
	}

	public void StartObjectiveCompleteFX(int iTypeObjective, string sObjectiveText)
	{
		m_eState = TPObjectiveCompleteMessageState.eFXPhase1;
		m_fFXPhaseCurrentTime = 0f;
		m_oRibbon.transform.localPosition = new Vector3(0f, m_fInitialY);
		m_fPosY = m_fInitialY;
		m_fVelocity = cfInitialVel;

		// Type 0 selects the distance icon and 1 the messages icon; any other value falls to the
		// punk items icon.
		switch (iTypeObjective)
		{
		case 0: // TPConstants.TPOBJT_DISTANCE
			m_oImageIcon.sprite = m_oSpriteDistanceObjective;
			break;

		case 1: // TPConstants.TPOBJT_NPC_MESSAGES
			m_oImageIcon.sprite = m_oSpriteMessagesObjective;
			break;

		default: // TPConstants.TPOBJT_PUNK_ITEMS
			m_oImageIcon.sprite = m_oSpritePunkItemsObjective;
			break;
		}

		m_sTextToShow = string.Copy(sObjectiveText);
        m_oObjectiveText.text = PMLocTextManager.GetLocalizedText("ObjectiveAccomplished");
		m_oBackgFade.color = Color.clear;
		m_oBackgFade.enabled = true;
	}

	public bool CheckIfFinished()
	{
		if (m_eState == TPObjectiveCompleteMessageState.eFXInactive |
		    m_eState == TPObjectiveCompleteMessageState.eFXFinished)
		{
		    return true;
		}
	    
	    return false;
	}
}
