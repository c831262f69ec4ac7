using UnityEngine;
using UnityEngine.UI;
using TPManagedDLL;

/* This class manages the ribbon that animates to tell the user
 * which level he's in.
 */

public class UILevelName : MonoBehaviour {

    GameObject m_oRibbon;                   // container
    Image m_oRibbonImage;                   // colorable image which defines ribbon's appearance
    Text m_oLevelNameText;                  // text in this level name
    float m_fStarTimer;                     // used for countdown/animation

    // Constants
    const float cTimeFadeIn = 0.75f;
    const float cTimeFadeOut = 1.0f;
    const float cTimeShowMsg = 1.5f;

    /////////////////////////////
    //         Functions       //
    /////////////////////////////

    void Start()
    {
        m_oRibbon = this.gameObject;
        m_oRibbonImage = m_oRibbon.GetComponent<Image>();

        // Cache the text.
        m_oLevelNameText = PMUtils.FindObjectInChildren(m_oRibbon, "LevelNameText").GetComponent<Text>();

       // Set the text once on the first load.
       m_oLevelNameText.text = TPGameManager.GetCurrentLevelName();

       // Negative marks the ribbon as idle. The ribbon is this component's own object, so Update
       // never runs while it is inactive.
       m_fStarTimer = -1.0f;
       m_oRibbon.SetActive(false);
    }

    void Update()
    {
       // If the animation is running...
       if (m_fStarTimer > 0)
       {
          m_fStarTimer -= Time.deltaTime;

          // Fade-in.
          if (m_fStarTimer > (cTimeFadeOut + cTimeShowMsg))
          {
             // Fade-in covers the timer from 3.25 down to 2.5, so zPercent runs from 1 to 0 and
             // alpha from 0 to 1; at 2.875 the alpha is 0.5.
             float zPercent = (m_fStarTimer - (cTimeFadeOut + cTimeShowMsg)) / cTimeFadeIn;
             m_oRibbonImage.color = new Color(1f, 1f, 1f, (1.0f - zPercent));
          }

          // Fade-out.
          else if (m_fStarTimer < cTimeFadeOut)
          {
             // Alpha equals the time left, so 0.4 s remaining gives alpha 0.4.
             float zPercent = (m_fStarTimer) / cTimeFadeOut;
             m_oRibbonImage.color = new Color(1f, 1f, 1f, zPercent);
          }

          // Animation active.
          else
          {
             m_oRibbonImage.color = Color.white;
          }
       }
       
       // Disable the ribbon once the animation is complete.
       else if (m_oRibbon.activeInHierarchy)
         {
            m_oRibbon.SetActive(false);
         }
    }

    /// <summary>
    /// Shows the level name text.
    /// </summary>
    public void ShowLevelNameText()
    {
        m_oRibbon.SetActive(true);

        // 3.25 s in total: fade-in, then hold, then fade-out.
        m_fStarTimer = (cTimeFadeIn + cTimeFadeOut + cTimeShowMsg);
        m_oRibbonImage.color = Color.clear;

        // Set up the text once per-level.
        m_oLevelNameText.text = TPGameManager.GetCurrentLevelName();
    }

}
