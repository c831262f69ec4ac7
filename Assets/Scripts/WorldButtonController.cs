/*
 * Drives one world button on the world selection panel. levelID is 1-based and is converted to the
 * 0-based index that TPGameManager and PanelWorldsManager use. Start reads whether the world is
 * unlocked now and whether it was unlocked before, then SetSmokeState shows either the locking
 * smoke or an active button. While a dialog is open, Update hides the button and smoke and dims
 * the label, then restores them when the dialog closes. A world that is unlocked now but was
 * locked before plays a two-second smoke shrink before its button is enabled and a sound plays;
 * only fully unlocked worlds react to hover.
 */
using UnityEngine;
using UnityEngine.UI;

using TPManagedDLL;

public class WorldButtonController : MonoBehaviour {

    public int levelID;
    public string levelName;

    GameObject levelNameText;
    GameObject selectWorldButton;
    GameObject lockedSmoke;
    Vector3 m_vcSmokeInitialScale;

    private PanelWorldsManager m_oPanelWorldsManager;

    bool m_bWorldIsLocked;
    /// <summary>
    /// Cleared when the shrink animation ends, so the unlock sequence runs only once per instance.
    /// </summary>
    bool m_bWorldWasLocked;
    private const float c_fsmokeOutTime = 2f; // smokeScale from 1 to 0 in 2 seconds
    private float m_fTimerSmokeOut;
    private bool m_bWasInDialog;

    // Use this for initialization
    void Start () {

        GameObject oCanvas = GameObject.Find("Canvas");
        m_oPanelWorldsManager = PMUtils.FindObjectInChildren(oCanvas, "PanelWorlds", false, false, true, false).GetComponent<PanelWorldsManager>();
        
        levelNameText = transform.Find("LevelNameText").gameObject;
        selectWorldButton = transform.Find("ButtonSelectWorld").gameObject;
        lockedSmoke = transform.Find("NubesLock").gameObject;

        m_vcSmokeInitialScale = lockedSmoke.transform.localScale;

        m_bWorldIsLocked = !TPGameManager.IsWorldUnlocked(levelID - 1);
        m_bWorldWasLocked = !TPGameManager.WasWorldUnlocked(levelID - 1);
        m_fTimerSmokeOut = 0f;
        m_bWasInDialog = false;
        
        SetSmokeState();
    }

    // Update is called once per frame
    void Update () {

        if (TPGameManager.IsInDialog())
        {
            // The hide work runs only on the first dialog frame; m_bWasInDialog remembers that it
            // was done.
            if (!m_bWasInDialog)
            {
                selectWorldButton.SetActive(false);
                selectWorldButton.GetComponent<Button>().enabled = false;
                lockedSmoke.SetActive(false);

                levelNameText.GetComponent<Text>().color = new Color32(128, 255, 128, 80);
                m_bWasInDialog = true;
            }

            return;
        }

        // On the first frame after a dialog, SetSmokeState puts back the locked or unlocked look.
        // A shrink that was in progress resumes from its saved timer.
        if(m_bWasInDialog)
        {
            SetSmokeState();
            m_bWasInDialog = false;
        }

        if (!m_bWorldIsLocked && m_bWorldWasLocked)
        {
            // Finishes the unlock once more than two seconds have passed: the button is shown, the
            // smoke is removed and the unlock sound plays once.
            if (m_fTimerSmokeOut > c_fsmokeOutTime)
            {
                m_bWorldWasLocked = false;
                selectWorldButton.SetActive(true);
                selectWorldButton.GetComponent<Button>().enabled = true;
                levelNameText.SetActive(true);
                lockedSmoke.SetActive(false);

                TPManagedDLL.Singleton<SoundSourceManager>.Instance.PlayOneShoot(
                    TPManagedDLL.Singleton<GameSounds>.Instance.soundWorldUnlocked, 
                    TPManagedDLL.Singleton<GameSounds>.Instance.volSoundWorldUnlocked);
            }
            else
            {
                // The scale falls linearly from 1 to 0; with 0.5 s elapsed it is (2 - 0.5) / 2 =
                // 0.75 of the initial scale. Scaled Time.deltaTime is used here, so the shrink
                // pauses with time scale 0.
                float fSmokeScale = (c_fsmokeOutTime - m_fTimerSmokeOut) / c_fsmokeOutTime;
                lockedSmoke.transform.localScale = m_vcSmokeInitialScale * fSmokeScale;
                m_fTimerSmokeOut += Time.deltaTime;                
            }

            return;
        }

        if (!m_bWorldIsLocked && !m_bWorldWasLocked)
        {
            CheckMouseOver();
        }
    }

    private void SetSmokeState()
    {
        // Both a locked world and one still playing its unlock show the smoke and the dimmed
        // label.
        if (m_bWorldIsLocked || m_bWorldWasLocked)
        {
            selectWorldButton.SetActive(false);
            selectWorldButton.GetComponent<Button>().enabled = false;
            lockedSmoke.SetActive(true);
            levelNameText.GetComponent<Text>().color = new Color32(128, 255, 128, 80);
        }
        else
        {
            selectWorldButton.SetActive(true);
            selectWorldButton.GetComponent<Button>().enabled = true;
            levelNameText.SetActive(true);
            lockedSmoke.SetActive(false);
        }
    }

    public void OnWorldButtonPressed()
    {
        // Passes the 0-based index to the panel manager.
        m_oPanelWorldsManager.OnWorldButtonPressed(levelID - 1, levelName);
    }

    private void CheckMouseOver()
    {
        int iSelectedWorld = m_oPanelWorldsManager.GetSelectedWorld();
        Text oText = levelNameText.GetComponent<Text>();
        bool bIsMouseOver = selectWorldButton.GetComponent<DetectMouseOver>().isOver;

        // A value of -1 means no world is selected. In that case, hovering also reports a
        // highlight to the panel manager.
        if (iSelectedWorld == -1)
        {
            if (bIsMouseOver)
            {
                m_oPanelWorldsManager.OnWorldButtonHighlighted(levelID - 1, true);
                oText.color = new Color32(255, 79, 0, 255);
            }
            else
            {
                m_oPanelWorldsManager.OnWorldButtonHighlighted(levelID - 1, false);
                oText.color = new Color32(164, 255, 137, 255);
            }
            
        }
        else  // world selected
        {
            // Another world is selected, so only a hover tint applies. The selected world itself
            // gets the orange shades below.
            if (iSelectedWorld != levelID - 1)
            {
                if (bIsMouseOver)
                {
                    oText.color = new Color32(255, 255, 137, 255);
                }
                else
                {
                    oText.color = new Color32(164, 255, 137, 255);
                }
            }
            else
            {
                if (bIsMouseOver)
                {
                    oText.color = new Color32(255, 160, 0, 255);
                }
                else
                {
                    oText.color = new Color32(255, 80, 0, 255);
                }
            }
        }
    }
}
