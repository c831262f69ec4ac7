/// <summary>
/// Will have a TPLocalizedText component and a TextID to load.
/// </summary>

using UnityEngine;
using UnityEngine.UI;
using TPManagedDLL;

/// <summary>
/// Fills the Text on the same object with the localized string for TextID during Awake.
/// </summary>
public class TPLocalizedText : MonoBehaviour
{
    public string TextID;

    public bool ToUppercase;

    private const string m_sXTPrefix = "TPLocText";

    private bool m_bUpdated = false;

    // Use this for initialization
    void Awake ()
    {
        XTrace4.XTRACEF("Game", m_sXTPrefix, "=>LocalizedText Awake {0}", this.gameObject.name);

        if( !m_bUpdated )
        {
            // With an empty TextID the Text is left as it is and only a warning is logged.
            if( (TextID.Length == 0))
            {
                //this little hack will allow use to debug missing localization
                XTrace4.XTRACEF( XTrace4.EVerbosity.Warning, m_sXTPrefix,
                    "#?TextID empty {0}", this.gameObject.name);
            }
            else
            {
                UpdateLocalizedText( TextID);
            }
        }
        else
        {
            XTrace4.XTRACEF(XTrace4.EVerbosity.Log, "Game", m_sXTPrefix, "Already Updated!!!");
        }
        
        XTrace4.XTRACEF("Game", m_sXTPrefix, ":<LocalizedText End {0}", this.gameObject.name);
    }

    public void UpdateLocalizedText(string sTextID)
    {
        XTrace4.XTRACEF("Game", m_sXTPrefix, "#>LocalizedText UpdateLocalizedText {0} textID={1} Updated={2}",
            this.gameObject.name, sTextID, m_bUpdated.ToString());

        var txt = gameObject.GetComponent<Text>();
        // Without a Text component nothing changes, and m_bUpdated stays false.
        if (txt == null)
        {
            XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, "Game", m_sXTPrefix, 
         "#?gameObject without <Text> component {0}", this.gameObject.name);
            return;
        }
        // The ID is lowercased before lookup, so mixed-case IDs resolve the same way. Uppercasing
        // applies to the result only.
        txt.text = ToUppercase ? PMLocTextManager.GetLocalizedText(sTextID.ToLower(),true).ToUpper(): PMLocTextManager.GetLocalizedText(sTextID.ToLower(),true);
        m_bUpdated = true;

    }

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
