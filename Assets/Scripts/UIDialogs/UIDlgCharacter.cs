/*
 * Runs a character dialog that waits for a set pause, slides the character in to FinalX, shows a
 * speech bubble with localized text, waits for the continue button, then slides back to its
 * starting x. StartUIDlgCharacter resets the state and starts the phase sequence. Update steps
 * through the phases on unscaled time, so the dialog still runs while Time.timeScale is 0.
 * OnPressedContinue starts the exit. When the exit ends, TPGameManager.EndCurrentDlgCharacter is
 * called.
 */
using UnityEngine;

using TPManagedDLL;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIDlgCharacter : MonoBehaviour
{
    /// <summary>
    /// Direction is only written to the log here; FinalX is the local x the character eases toward
    /// when it comes in.
    /// </summary>
    public float Direction;

    public float FinalX;

    private const string m_sXTPrefix = "UIDlgCharacter";

    enum UIPhase
    {
        UIPhaseInitialPause = 0,
        UIPhaseComingIn = 1,
        UIPhaseDlgPause1 = 2,
        UIPhaseDlgPause2 = 3,
        UIPhaseCharacterDlg = 4,
        UIPhaseGoingAway = 5,
        UIPhaseEnded = 6
    };


    /// <summary>
    /// Starts in Ended, so Update does nothing until StartUIDlgCharacter is called.
    /// </summary>
    UIDlgCharacter.UIPhase m_eUIPhase = UIPhase.UIPhaseEnded;

    private float m_fInitialPauseDuration;

    private float m_fFXTimer;

    private float m_fCurrentX;
    private float m_fLastX;
    private float m_fCurrentY;
    /// <summary>
    /// Resting x, captured in Start; the going-away phase eases back to it.
    /// </summary>
    private float m_fOriginalX;

    private int m_iNFrame;

    private bool m_bInitialized = false;

    private GameObject m_goUICharacter;
    private GameObject m_goUIDlgBubble;
    private GameObject m_goContinueButton;
    private TPLocalizedText m_locTextUIDialog;

    void Awake()
    {
        XTrace4.XTRACEX("Game", m_sXTPrefix, "#>UIDlgCharacter::Awake");

        InitializeDlgCharacter();
       
    }

    void InitializeDlgCharacter()
    {
        XTrace4.XTRACEF("Game", m_sXTPrefix, "#>UIDlgCharacter::InitializeDlgCharacter {0}", m_bInitialized.ToString());

        // The flag makes the child lookups run once, whether Awake or StartUIDlgCharacter calls
        // first.
        if (!m_bInitialized)
        {
            m_bInitialized = true;
            m_goUICharacter = PMUtils.FindObjectInChildren(this.gameObject, "UICharacter", true,false,true);
            m_goUIDlgBubble = PMUtils.FindObjectInChildren(this.gameObject, "DlgBubble", true, false, true);
            // The continue button may be absent; the DlgPause2 phase checks it for null before
            // showing it.
            m_goContinueButton = PMUtils.FindObjectInChildren(this.gameObject, "DlgContinueButton", true, false, true, true);
            // DlgText is looked up under the bubble, not under this object, so the bubble must be
            // found first.
            m_locTextUIDialog = PMUtils.FindObjectInChildren(m_goUIDlgBubble, "DlgText", true, false, true).GetComponent<TPLocalizedText>();

            m_goUICharacter.SetActive(false);
            m_goUIDlgBubble.SetActive(false);
            m_eUIPhase = UIPhase.UIPhaseEnded;
        }
    }
    // Use this for initialization
    void Start ()
    {
        XTrace4.XTRACEX("Game", m_sXTPrefix, "#>UIDlgCharacter::Start");
        m_fOriginalX = this.transform.localPosition.x;

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_eUIPhase == UIPhase.UIPhaseEnded)
            return;

        // Unscaled time keeps the pauses and slides moving even when the game is paused through
        // timeScale.
        float fDT = Time.unscaledDeltaTime;
        m_fFXTimer += fDT;

        m_iNFrame++;

        switch(m_eUIPhase)
        {
            case UIPhase.UIPhaseInitialPause:
            {
                if (m_fFXTimer >= m_fInitialPauseDuration)
                {
                    XTrace4.XTRACEX("Game", m_sXTPrefix, "=@UIDlgCharacter::Update End of Phase InitialPause");
                    m_eUIPhase = UIPhase.UIPhaseComingIn;
                    m_fFXTimer = 0f;
                    m_goUICharacter.SetActive(true);
                }
            }
                break;

            case UIPhase.UIPhaseComingIn:
            {
                    // Eases toward FinalX by a fraction min(0.5, 10*dt) of the remaining distance
                    // each frame. At 60 fps the fraction is about 0.167, so from 0 to 300 the
                    // steps are about 50, then 42, then 35. The phase ends once a step is under 1
                    // unit, when about 6 units remain, and x then snaps to FinalX.
                    m_fCurrentX = m_fCurrentX + (FinalX - m_fCurrentX) * Mathf.Min(0.5f, 10.0f * fDT);

                    if( Mathf.Abs(m_fLastX - m_fCurrentX) < 1f)
                    {
                        XTrace4.XTRACEX("Game", m_sXTPrefix, "=@UIDlgCharacter::Update End of Phase ComingIn");
                        m_eUIPhase = UIPhase.UIPhaseDlgPause1;
                        m_fFXTimer = 0f;
                        m_fCurrentX = FinalX;
                    }
                    m_fLastX = m_fCurrentX;

                    XTrace4.XTRACEF("Game", m_sXTPrefix, "m_fCurrentX={0}", m_fCurrentX);
                    this.gameObject.transform.localPosition = new Vector3(m_fCurrentX, m_fCurrentY);
 
            }
            break;

            case UIPhase.UIPhaseDlgPause1:
                {
                    // The bubble appears 0.5 s after the character stops. The continue button
                    // appears 1.0 s after that.
                    if( m_fFXTimer > 0.5f )
                    {
                        XTrace4.XTRACEX("Game", m_sXTPrefix, "=@UIDlgCharacter::Update End of Phase DlgPause1");
                        m_goUIDlgBubble.SetActive(true);
                        m_eUIPhase = UIPhase.UIPhaseDlgPause2;
                        m_fFXTimer = 0f;

                    }
                }
                break;

            case UIPhase.UIPhaseDlgPause2:
            {
                if( m_fFXTimer > 1.0f)
                {
                        XTrace4.XTRACEX("Game", m_sXTPrefix, "=@UIDlgCharacter::Update End of Phase DlgPause2");

                        if (m_goContinueButton != null)
                        {
                            m_goContinueButton.SetActive(true);
                        }
                        m_eUIPhase = UIPhase.UIPhaseCharacterDlg;
                        m_fFXTimer = 0f;
                }
            }
            break;


            // Stays here until OnPressedContinue moves the dialog to GoingAway.
            case UIPhase.UIPhaseCharacterDlg:
            {
                    //character dialog
            }
            break;
  
            case UIPhase.UIPhaseGoingAway:
            {
                    // Same easing as coming in, but with twice the rate (20*dt) and toward the
                    // original x.
                    m_fCurrentX = m_fCurrentX + (m_fOriginalX - m_fCurrentX) * Mathf.Min(0.5f, 20.0f * fDT);

                    if (Mathf.Abs(m_fLastX - m_fCurrentX) < 1f)
                    {
                        XTrace4.XTRACEX("Game", m_sXTPrefix, "=@UIDlgCharacter::Update End of Phase UIPhaseGoingAway");
                        m_eUIPhase = UIPhase.UIPhaseEnded;
                        m_fFXTimer = 0f;
                        m_fCurrentX = m_fOriginalX;
                        m_goUICharacter.SetActive(false);
                        m_goUIDlgBubble.SetActive(false);

                        // Called only after the character and bubble are hidden and the phase is
                        // Ended, so IsInDialog already returns false.
                        TPGameManager.EndCurrentDlgCharacter();
                    }
                    m_fLastX = m_fCurrentX;

                    XTrace4.XTRACEF("Game", m_sXTPrefix, "m_fCurrentX={0}", m_fCurrentX);
                    this.gameObject.transform.localPosition = new Vector3(m_fCurrentX, m_fCurrentY);

            }
            break;

        default:
            // Any phase value outside the listed cases logs a warning, ends the dialog and hides
            // both objects.
            XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, m_sXTPrefix, "#?UIDlgCharacter unknown state {0}", 
                m_eUIPhase.ToString());

           
            m_eUIPhase = UIPhase.UIPhaseEnded;
            m_goUICharacter.SetActive(false);
            m_goUIDlgBubble.SetActive(false);

            break;

        }
    }

    /// <summary>
    /// True from StartUIDlgCharacter until the slide out finishes, including the pauses and the
    /// wait for the button.
    /// </summary>
    public bool IsInDialog()
    {
        return (m_eUIPhase != UIPhase.UIPhaseEnded);
    }

    /// <summary>
    /// Switches to GoingAway whatever the current phase is, and hides the bubble at once before the
    /// slide starts.
    /// </summary>
    public void OnPressedContinue()
    {
        m_eUIPhase = UIPhase.UIPhaseGoingAway;
        m_fFXTimer = 0f;
        m_goUIDlgBubble.SetActive(false);
    }

    /// <summary>
    /// Restarts the dialog from wherever the object is now, with a new text and initial pause.
    /// </summary>
    public void StartUIDlgCharacter(string sTextID, float fInitialPauseDuration)
    {
        XTrace4.XTRACEF("Game", m_sXTPrefix, "#>UIDlgCharacter::StartUIDlgCharacter dir={0} FinalX={1}", Direction, FinalX);

        InitializeDlgCharacter();

        m_fInitialPauseDuration = fInitialPauseDuration;

        m_fFXTimer = 0f;
        m_iNFrame = 0;
        m_fCurrentX = this.gameObject.transform.localPosition.x;
        // Putting the last x 100 units away makes sure the first ComingIn frame cannot pass the
        // under-1-unit stop test.
        m_fLastX = m_fCurrentX + 100f;
        m_fCurrentY = this.gameObject.transform.localPosition.y;

        m_goUICharacter.SetActive(false);
        m_goUIDlgBubble.SetActive(false);
        m_eUIPhase = UIPhase.UIPhaseInitialPause;

        if (m_locTextUIDialog != null)
        {
            // The text is updated after the bubble is hidden, so the new line is ready before
            // DlgPause1 shows the bubble.
            m_locTextUIDialog.UpdateLocalizedText(sTextID);
        }

   }

}
