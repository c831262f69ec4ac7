/*
 * Drives one letter entry in the shop's letters list. Start finds the shop panels and tab buttons
 * under "Canvas", looks up its own children by name and loads the letter body from localized text.
 * It then shows the entry as unlocked or not by comparing the player's XP level to unlockAtLevel.
 * ShowLetter swaps the letters list for the reading panel and disables the five tabs. CloseLetter,
 * which Update also calls on Escape or the controller B button, restores them. Both rely on the
 * panels and tabs found in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using TPManagedDLL;

public class LettersItem : MonoBehaviour {
    /// <summary>
    /// The letter is unlocked when the player's XP level is at least this value: level 5 with
    /// unlockAtLevel 5 counts as unlocked.
    /// </summary>
    public int unlockAtLevel;
    /// <summary>
    /// Selects the localized key, so 3 gives "RyLetterBody3".
    /// </summary>
    public int letterNumber;

    public GameObject Icon;
    public GameObject Name;
    public GameObject Desc;
    public GameObject Owned;
    public GameObject UnlockLevelText;
    public GameObject ButtonSelect;

    GameObject PanelShop;
    GameObject PanelShopLetters;

    /// <summary>
    /// Set in the Inspector, but Start overwrites it with the child "Panel Read Letters" of "Panel
    /// Shop".
    /// </summary>
    public GameObject PanelReadLetters;

    public UnityEngine.UI.Text letterText;
    public UnityEngine.UI.Scrollbar letterScrollbar;

    string m_sLetterText;

    UnityEngine.UI.Button tabCustomize;
    UnityEngine.UI.Button tabVehicles;
    UnityEngine.UI.Button tabProfile;
    UnityEngine.UI.Button tabPowerups;
    UnityEngine.UI.Button tabLetters;

    public Animator letterAnimator;

    // Use this for initialization
    void Awake() {}

    void Start() {
        int playerLevel = TPGameManager.GetPlayerXPLevel();


        GameObject Canvas = GameObject.Find("Canvas");

        PanelShop = TPManagedDLL.PMUtils.FindObjectInChildren(Canvas, "Panel Shop");
        PanelShopLetters = TPManagedDLL.PMUtils.FindObjectInChildren(PanelShop, "Panel Shop Letters");

        PanelReadLetters = TPManagedDLL.PMUtils.FindObjectInChildren(PanelShop, "Panel Read Letters");

        tabCustomize = PanelShop.transform.Find("Tab Customize").GetComponent<UnityEngine.UI.Button>();
        tabVehicles = PanelShop.transform.Find("Tab Vehicles").GetComponent<UnityEngine.UI.Button>();
        tabProfile = PanelShop.transform.Find("Tab Profile").GetComponent<UnityEngine.UI.Button>();
        tabPowerups = PanelShop.transform.Find("Tab Powerups").GetComponent<UnityEngine.UI.Button>();
        tabLetters = PanelShop.transform.Find("Tab Letters").GetComponent<UnityEngine.UI.Button>();

        //reference the child Objects
        Icon = transform.Find("icon").gameObject;
        // Start replaces the Inspector values of these fields, so the prefab needs children with
        // exactly these names.
        Name = transform.Find("Name").gameObject;
        Desc = transform.Find("Desc").gameObject;
        Owned = transform.Find("Owned").gameObject;
        ButtonSelect = transform.Find("Button select").gameObject;

        UnlockLevelText = transform.Find("Unlock at level").gameObject;

        m_sLetterText = TPManagedDLL.PMLocTextManager.GetLocalizedText("RyLetterBody" + letterNumber.ToString(), true);

        Owned.SetActive(true);

        /////////////////////////
        //¿Owned OR UNLOCKED AT LEVEL lvl?
        /////////////////////////         
        if (playerLevel >= unlockAtLevel) {

            UnlockLevelText.SetActive(false);

            Owned.GetComponent<UnityEngine.UI.Text>().text = TPManagedDLL.PMLocTextManager.GetLocalizedText("LetterUnlocked", true);
            // The select button is shown only for unlocked letters, and ShowLetter still checks
            // the level again itself.
            ButtonSelect.SetActive(true);
        }
        else {

            UnlockLevelText.SetActive(false);

            Owned.GetComponent<UnityEngine.UI.Text>().text = TPManagedDLL.PMLocTextManager.GetLocalizedText("LetterNotUnlocked", true);
            ButtonSelect.SetActive(false);

        }
    }

    void Update() {
        // Every LettersItem polls this, so one key press makes each instance run CloseLetter.
        if (Input.GetKeyDown(KeyCode.Escape) || (Input.GetButtonDown("x360 Button B"))) {
            CloseLetter();
        }
    }

    public void ShowLetter() {

        int playerLevel = TPGameManager.GetPlayerXPLevel();

        if (playerLevel >= unlockAtLevel) {
            // Restarts the "letters" state from normalized time 0 each time a letter opens.
            letterAnimator.Play("letters", -1, 0f);
            PanelShopLetters.SetActive(false);

            PanelReadLetters.SetActive(true);
            letterScrollbar.value = 1;

            // The tabs stay disabled while reading so the shop cannot switch pages, and
            // CloseLetter re-enables all five.
            tabCustomize.enabled = false;
            tabVehicles.enabled = false;
            tabProfile.enabled = false;
            tabPowerups.enabled = false;
            tabLetters.enabled = false;

            letterText.text = m_sLetterText;

        }
    }


    public void CloseLetter() {
        tabCustomize.enabled = true;
        tabVehicles.enabled = true;
        tabProfile.enabled = true;
        tabPowerups.enabled = true;
        tabLetters.enabled = true;

        PanelShopLetters.SetActive(true);
        PanelReadLetters.SetActive(false);
    }
}
