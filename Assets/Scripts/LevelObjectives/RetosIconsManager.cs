/// <summary>
/// Shows the reto icons in the world screen
/// </summary>

using UnityEngine;
using UnityEngine.UI;

using TPManagedDLL;




/// <summary>
/// Shows three objective icons (distance, messages, punk items) for the highlighted world.
/// SetHightlightedWorld picks the target world. Update shrinks the icons while the target differs
/// from the shown world, calls RealSetCurrentWorld to load the new counts once they have vanished,
/// and then grows them back.
/// </summary>
public class RetosIconsManager: MonoBehaviour
{
    /// <summary>
    /// Update waits this long after a highlight change before it acts, unless no world is shown.
    /// </summary>
    const float cfTimeStartGrowing = 0.25f;
    const float cfDeltaStartGrowing = 0.1f;

    GameObject oRetosDistanciaIcon;
    GameObject oRetosMensajeIcon;
    GameObject oRetosPunkItemsIcon;

    float m_fTimerChangeWorld;


    /// <summary>
    /// -1 means no world. m_iCurrentWorld is the world whose counts are shown; m_iNewWorld is the
    /// requested one.
    /// </summary>
    int m_iCurrentWorld = -1;
    int m_iNewWorld = -1;

    /// <summary>
    /// Drives all three icon scales, clamped to 2. A size above 1 keeps the icons full-size for a
    /// while after shrinking starts.
    /// </summary>
    float m_fCurrentSize;

    /// <summary>
    /// Set when the distance goal or the message goal is unmet; this greys out the punk items icon.
    /// </summary>
    bool m_bPunkItemsIconDisabled = true;

    bool m_bIconsActivated;

    // Use this for initialization
    void Start()
    {
        // Each child must exist under this exact name, or .gameObject on the failed Find throws.
        oRetosDistanciaIcon = transform.Find("RetosDistanciaIcon").gameObject;
        oRetosDistanciaIcon.SetActive(false);
        oRetosMensajeIcon = transform.Find("RetosMensajesIcon").gameObject;
        oRetosMensajeIcon.SetActive(false);
        oRetosPunkItemsIcon = transform.Find("RetosPunkItemsIcon").gameObject;
        oRetosPunkItemsIcon.SetActive(false);

        m_bIconsActivated = false;
        m_fCurrentSize = 0;
        m_bPunkItemsIconDisabled = false;

    }

    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;

        m_fTimerChangeWorld += dt;

        // With no world shown, the delay is skipped, so the first highlight appears at once.
        if (m_fTimerChangeWorld > cfTimeStartGrowing || m_iCurrentWorld == -1)
        { 
            if( m_fCurrentSize > 0 && m_iNewWorld != m_iCurrentWorld )
            {
                // Switching to another world shrinks at 8 per second, so a full size of 2 vanishes
                // in 0.25 s. Clearing the highlight shrinks at 2 per second, taking 1 s.
                float fDeceleration = m_iNewWorld == -1 ? 2.0f : 8.0f;

                  m_fCurrentSize -= fDeceleration * dt;
            
                  if( m_fCurrentSize <= 0.01f )
                  {
                      RealSetCurrentWorld(m_iNewWorld);
                  }
            }
            else
            {
                // Below 0.1 the icons count as already gone, so the world switches without waiting
                // for the shrink.
                if (m_fCurrentSize < cfDeltaStartGrowing && m_iNewWorld != m_iCurrentWorld)
                {
                    RealSetCurrentWorld(m_iNewWorld);
                }

                if (m_iCurrentWorld != -1)
                {
                    // Grows at 4 per second, so the icons reach the cap of 2 in 0.5 s.
                    m_fCurrentSize += 4.0f * dt;
                }
            }
        }

        m_fCurrentSize = Mathf.Min(2.0f, m_fCurrentSize);

        // The icons are only activated or deactivated when the 0.01 threshold is crossed, not
        // every frame.
        if( m_fCurrentSize > 0.01f)
        {
            if( !m_bIconsActivated)
            {
                m_bIconsActivated = true;
                oRetosDistanciaIcon.SetActive(true);
                oRetosMensajeIcon.SetActive(true);
                oRetosPunkItemsIcon.SetActive(true);
            }
            // The icons grow in a staggered order. Distance is full at size 1, messages at 1.25,
            // and punk items at about 1.67.
            float fNewScale = Mathf.Min(1.0f, m_fCurrentSize);
            oRetosDistanciaIcon.transform.localScale = new Vector3(fNewScale,fNewScale);

            fNewScale = Mathf.Min(1.0f, m_fCurrentSize * 0.8f);
            oRetosMensajeIcon.transform.localScale = new Vector3(fNewScale, fNewScale);

            fNewScale = Mathf.Min(1.0f, m_fCurrentSize * 0.6f);
            oRetosPunkItemsIcon.transform.localScale = new Vector3(fNewScale, fNewScale);
        }
        else
        {
            if( m_bIconsActivated)
            {
                m_bIconsActivated = false;
                oRetosDistanciaIcon.SetActive(false);
                oRetosMensajeIcon.SetActive(false);
                oRetosPunkItemsIcon.SetActive(false);
            }
     
        }
    }

    void RealSetCurrentWorld( int iNewWorld)
    {
        m_iCurrentWorld = iNewWorld;
        m_fCurrentSize = 0;

        // Half the delay remains, so a new world starts growing 0.125 s after the switch.
        m_fTimerChangeWorld = cfTimeStartGrowing * 0.5f;

        // For -1 the size stays 0, so the icons stay hidden.
        if (iNewWorld >= 0)
        {
            int iWorldLevel = iNewWorld;


            Text oRetosDistanciaText = oRetosDistanciaIcon.GetComponentInChildren<Text>(true);

            int iGoal = TPGameManager.GetLevelObjectiveDistance(iWorldLevel);
            int iAchieved = TPGameManager.GetLevelDistanceTraveled(iWorldLevel);

            oRetosDistanciaText.text = iAchieved.ToString() + "/" + iGoal.ToString();
            // Orange while short of the goal, yellow-green once it is reached. The same rule
            // applies to each counter.
            oRetosDistanciaText.color = (iAchieved < iGoal) ? new Color32(255, 168, 16, 255) : new Color32(200, 255, 16, 255);
            m_bPunkItemsIconDisabled = (iAchieved < iGoal);

            Text oRetosMensajeText = oRetosMensajeIcon.GetComponentInChildren<Text>(true);

            iGoal = TPGameManager.GetLevelObjectiveMessages(iWorldLevel);
            iAchieved =TPGameManager.GetLevelMessagesDelivered(iWorldLevel);

            oRetosMensajeText.text = iAchieved.ToString() + "/" + iGoal.ToString();
            oRetosMensajeText.color = (iAchieved < iGoal) ? new Color32(255, 168, 16, 255) : new Color32(200, 255, 16, 255);

            // Punk items stay disabled unless both the distance goal and the message goal are met.
            m_bPunkItemsIconDisabled = m_bPunkItemsIconDisabled || (iAchieved < iGoal);

            Text oRetosPunkItemsText = oRetosPunkItemsIcon.GetComponentInChildren<Text>(true);

            iGoal = TPGameManager.GetLevelObjectivePunkItems(iWorldLevel);
            iAchieved = TPGameManager.GetLevelPunkItemsGot(iWorldLevel);

            oRetosPunkItemsText.text = iAchieved.ToString() + "/" + iGoal.ToString();

            if( m_bPunkItemsIconDisabled)
            {
                // Grey text overrides the goal color while the icon is disabled.
                oRetosPunkItemsText.color = new Color32(200, 200, 200, 200); 
            }
            else
            {
                oRetosPunkItemsText.color = (iAchieved < iGoal) ? new Color32(255, 168, 16, 255) : new Color32(200, 255, 16, 255);
            }

            SpriteRenderer oPRSpriteRenderer = oRetosPunkItemsIcon.GetComponent<SpriteRenderer>();
            if(oPRSpriteRenderer != null)
            {
                oPRSpriteRenderer.color = m_bPunkItemsIconDisabled ? new Color32(128, 128, 128,180) : new Color32(255, 255, 255, 255);

            }
        }
    }

  
    /// <summary>
    /// Clearing works only for the world that is currently requested. Activating a different world
    /// resets the delay, but activating the same one again does nothing. For example, highlighting
    /// 2 and then clearing 1 leaves 2 requested.
    /// </summary>
    public void SetHightlightedWorld(int iWorld, bool bActive)
    {
        if (m_iNewWorld == iWorld && !bActive)
        {
            m_iNewWorld = -1;
        }
        else if (m_iNewWorld != iWorld && bActive)
        {
            m_iNewWorld = iWorld;
            m_fTimerChangeWorld = 0.0f;

        }

    }


}
