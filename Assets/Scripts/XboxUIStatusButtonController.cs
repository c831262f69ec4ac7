/*
 * Provides gamepad navigation for a tabbed status menu with two modes, chosen by useTabList. In
 * tab mode the stick cycles through tabList, and A opens the chosen tab: LoadPanelButtons gathers
 * that panel's buttons, scrollbars and, for tab 3, its texts, and switches to panel mode. In panel
 * mode the stick cycles through the panel buttons, the second stick nudges the first scrollbar,
 * and highlight colours are painted for tabs 3 and 0, 1, 4 and 5. In panel mode, B returns to the
 * open tab; in tab mode, B presses "Button BACK". One buttonDelay, counted down in real time,
 * limits all of this input.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class XboxUIStatusButtonController : MonoBehaviour {

    public List<Button> tabList = new List<Button>();
    public List<GameObject> panelList = new List<GameObject>();
    public Button[] panelButtonList;
    public Text[] panelWorldsNameList;
    public Scrollbar[] panelScrollbar;
    public GameMenuController gameMenuController;
    Button buttonBack;
    int buttonSelected;
    /// <summary>
    /// Index of the tab whose panel is loaded. It indexes both tabList and panelList, so the two
    /// lists must be in the same order.
    /// </summary>
    int lastTab;

    float previousTimeSinceStartup;
    float realTimeSinceStartup;
    float deltaTime;

    public float buttonDelay;
    public float buttonDelaySet;
    public float buttonDelayScroll;
    public int buttonSelectedAux;

    public bool useTabList = true;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        NavigateInMenus();

        buttonSelectedAux = buttonSelected;

        realTimeSinceStartup = Time.realtimeSinceStartup;
        deltaTime = (realTimeSinceStartup - previousTimeSinceStartup);
        previousTimeSinceStartup = realTimeSinceStartup;

        // Any panel button whose Button component is disabled makes the panel reload from lastTab,
        // once per such button in the frame. Each reload also switches to panel mode.
        for (int a = 0; a < panelButtonList.Length; a++)
        {
            if (!panelButtonList[a].enabled)
            {
                LoadPanelButtons(lastTab);
            }
        }
    }

    void NavigateInMenus()
    {
        if(useTabList)
        {
            if (Input.GetJoystickNames().Length > 0)
            {
                // In tab mode, buttonSelected indexes tabList; in panel mode it indexes
                // panelButtonList.
                tabList[buttonSelected].Select();
            }
        }
        else
        {
            if (Input.GetJoystickNames().Length > 0 && panelButtonList.Length > 0)
            {
                panelButtonList[buttonSelected].Select();
            }

            // On tab 3 every name text is reset to the base colour, then the text with the
            // selected button's index is highlighted. This works only if the texts and buttons
            // line up by index and the button name contains "Select".
            if (lastTab == 3)
            {
                for (int a = 0; a < panelWorldsNameList.Length; a++)
                {
                    panelWorldsNameList[a].color = new Color32(207, 229, 145, 255);
                }

                if(panelButtonList.Length > 0 && panelButtonList[buttonSelected].name.Contains("Select") && panelWorldsNameList.Length > 0)
                {
                    panelWorldsNameList[buttonSelected].color = new Color32(255, 79, 0, 255);
                }
            }

            // These tabs tint each button's parent Image. Contains is case-sensitive, so only
            // names with lowercase "select" get the highlight.
            if (lastTab == 0 || lastTab == 1 || lastTab == 4 || lastTab == 5)
            {
                for (int a = 0; a < panelButtonList.Length; a++)
                {
                    panelButtonList[a].transform.parent.gameObject.GetComponent<Image>().color = new Color32(105, 75, 0, 255);
                }

                if (panelButtonList.Length > 0 && panelButtonList[buttonSelected].name.Contains("select"))
                {
                    panelButtonList[buttonSelected].transform.parent.gameObject.GetComponent<Image>().color = new Color32(156, 113, 8, 255);
                }
            }
        }

        if (buttonDelay <= 0)
        {
            if (Input.GetButtonDown("x360 Button A"))
            {
                // lastTab is set before loading because LoadPanelButtons reads it to decide
                // whether to gather tab 3's texts.
                if(useTabList)
                {
                    lastTab = buttonSelected;

                    LoadPanelButtons(buttonSelected);
                    buttonSelected = 0;
                }
                else
                {
                    // In panel mode A reloads the current panel, which picks up any change in its
                    // buttons.
                    LoadPanelButtons(lastTab);
                }

                buttonDelay = buttonDelaySet;
            }

            if (Input.GetButtonDown("x360 Button B"))
            {
                if (useTabList)
                {
                    if (GameObject.Find("Button BACK"))
                    {
                        buttonBack = GameObject.Find("Button BACK").GetComponent<Button>();
                    }
                    else
                    {
                        Debug.Log("No button Back");
                    }
                    if (buttonBack != null)
                    {
                        buttonSelected = 0;
                        buttonBack.onClick.Invoke();
                        buttonBack = null;
                    }
                }
                else
                {
                    // Leaving panel mode puts the selection back on the tab that was open.
                    buttonSelected = lastTab;
                    useTabList = true;
                }

                
            }

            if (useTabList)
            {
                if (Input.GetAxis("x360 Vertical Axis") > 0 || Input.GetAxis("x360 Horizontal Axis") > 0)
                {
                    MenuPreviousNextButton(1);
                }

                if (Input.GetAxis("x360 Vertical Axis") < 0 || Input.GetAxis("x360 Horizontal Axis") < 0)
                {
                    MenuPreviousNextButton(-1);
                }
            }
            else
            {
                if (panelButtonList.Length > 0)
                {
                    if (Input.GetAxis("x360 Vertical Axis") > 0 || Input.GetAxis("x360 Horizontal Axis") > 0)
                    {
                        MenuPreviousNextButton(1);
                    }

                    if (Input.GetAxis("x360 Vertical Axis") < 0 || Input.GetAxis("x360 Horizontal Axis") < 0)
                    {
                        MenuPreviousNextButton(-1);
                    }
                }
            }

            if (!useTabList)
            {
                if (Input.GetAxis("x360 V Second Axis") > 0 || Input.GetAxis("x360 H Second Axis") > 0)
                {
                    if (panelScrollbar.Length > 0)
                    {
                        // Each push scrolls by one button's share; with 5 buttons the value
                        // changes by 0.2. The delay is shortened, for example 0.3 / 3 = 0.1 s, so
                        // scrolling repeats faster than stepping.
                        panelScrollbar[0].value -= (1.0f / panelButtonList.Length);
                        buttonDelay = buttonDelaySet / buttonDelayScroll;
                    }
                }

                if (Input.GetAxis("x360 V Second Axis") < 0 || Input.GetAxis("x360 H Second Axis") < 0)
                {
                    if (panelScrollbar.Length > 0)
                    {
                        panelScrollbar[0].value += (1.0f / panelButtonList.Length);
                        buttonDelay = buttonDelaySet / buttonDelayScroll;
                        
                    }
                }
            }

            
        }
        else
        {
            buttonDelay -= deltaTime;
        }
    }

    /// <summary>
    /// Steps with wrap-around through the list of the current mode. In tab mode, tabs that are not
    /// interactable are skipped by recursing without buttonFrom. In panel mode the recursion
    /// carries buttonFrom and stops once it returns there.
    /// </summary>
    void MenuPreviousNextButton(int upDown, int buttonFrom = -1)
    {
        if (buttonFrom < 0)
        {
            buttonFrom = buttonSelected;
        }
        if (useTabList)
        {
            //From left to right the menu
            if (upDown == 1)
            {
                //End of the menu
                if (buttonSelected >= tabList.Count - 1)
                {
                    buttonSelected = 0;
                }
                else
                {
                    buttonSelected += 1;
                }

                if (!tabList[buttonSelected].interactable)
                {
                    MenuPreviousNextButton(1);
                }
            }

            if (upDown == -1)
            {
                if (buttonSelected <= 0)
                {
                    buttonSelected = tabList.Count - 1;
                }
                else
                {
                    buttonSelected -= 1;
                }

                if (!tabList[buttonSelected].interactable)
                {
                    MenuPreviousNextButton(-1);
                }

            }
        }
        else
        {
            //From left to right the menu
            if (upDown == 1)
            {
                //End of the menu
                if (buttonSelected >= panelButtonList.Length - 1)
                {
                    buttonSelected = 0;
                }
                else
                {
                    buttonSelected += 1;
                }

                if (!panelButtonList[buttonSelected].interactable && buttonSelected != buttonFrom)
                {
                    MenuPreviousNextButton(1, buttonFrom);
                }
            }

            if (upDown == -1)
            {
                if (buttonSelected <= 0)
                {
                    buttonSelected = panelButtonList.Length - 1;
                }
                else
                {
                    buttonSelected -= 1;
                }

                if (!panelButtonList[buttonSelected].interactable && buttonSelected != buttonFrom)
                {
                    MenuPreviousNextButton(-1, buttonFrom);
                }

            }
        }

        buttonDelay = buttonDelaySet;
    }

    void LoadPanelButtons(int panelNumber)
    {
        gameMenuController.isXboxControllerInUse = true;
        // lastTab, not panelNumber, decides whether the name texts are gathered.
        if (lastTab == 3)
        {
            panelWorldsNameList = panelList[panelNumber].GetComponentsInChildren<Text>();
        }
        panelButtonList = panelList[panelNumber].GetComponentsInChildren<Button>();
        // Clamps the selection to the new list. For example, index 7 with 6 buttons becomes 5, and
        // an empty list gives 0.
        if (buttonSelected >= panelButtonList.Length)
        {
            buttonSelected = Mathf.Max(0, panelButtonList.Length - 1);
        }
        panelScrollbar = panelList[panelNumber].GetComponentsInChildren<Scrollbar>();
        // Every load switches to panel mode.
        useTabList = false;
    }
}
