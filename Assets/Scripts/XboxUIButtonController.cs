/*
 * Provides gamepad navigation for the game over and pause panels. Start collects whichever of the
 * two panel objects exist under the Canvas. Each Update finds the first active panel and rebuilds
 * the button array from its children. If any buttons are found, NavigateInMenus moves the
 * selection with the stick, resets it with A, and presses the scene's "Button BACK" with B. A
 * shared buttonDelay, counted down in real time, limits how often stick input can change the
 * selection.
 */
using UnityEngine;
using TPManagedDLL;
using System.Collections.Generic;
using UnityEngine.UI;

public class XboxUIButtonController : MonoBehaviour {

    Button[] buttonList;
    List<GameObject> panelList = new List<GameObject>();
    GameObject panelToUse;
    Button buttonBack;
    int buttonSelected;

    float previousTimeSinceStartup;
    float realTimeSinceStartup;
    float deltaTime;

    public float buttonDelay;
    public float buttonDelaySet;
    bool noPanel;

    // Use this for initialization
    void Start () {
        GameObject goGameController = GameObject.FindGameObjectWithTag("GameController");
        GameController gameController = goGameController.GetComponent<GameController>();
        GameObject Canvas = GameObject.Find("Canvas");
        GameObject PanelGameOver;
        GameObject PanelPause;
        if (gameController == null)
        {
            PanelGameOver = PMUtils.FindObjectInChildren(Canvas, "Panel Game Over/Panel", false, false, false, false);
            PanelPause = PMUtils.FindObjectInChildren(Canvas, "Panel Pause/Panel", false, false, false, false);
        }
        else
        {
            PanelGameOver = PMUtils.FindObjectInChildren(Canvas, "Panel Game Over/Panel", false, false, false, false);
            PanelPause = PMUtils.FindObjectInChildren(Canvas, "Panel Pause/Panel", false, false, false, false);
        }

        if (PanelGameOver != null)
            panelList.Add(PanelGameOver);

        if (PanelPause != null)
            panelList.Add(PanelPause);
       
    }

    // Update is called once per frame
    void Update () {

        // The button array is rebuilt from the active panel every frame, so it follows panel
        // switches at once.
        CheckIfPanelActive();

        if (buttonList != null && buttonList.Length > 0)
        {
            NavigateInMenus();
        }

        // The interval comes from realtimeSinceStartup, so the delay keeps counting down while
        // timeScale is zero. It is measured after navigation, so NavigateInMenus uses the previous
        // frame's interval.
        realTimeSinceStartup = Time.realtimeSinceStartup;
        deltaTime = (realTimeSinceStartup - previousTimeSinceStartup);
        previousTimeSinceStartup = realTimeSinceStartup;
    }

    void CheckIfPanelActive()
    {
        noPanel = true;
        // The first active panel in list order wins, so game over is checked before pause.
        for (int a = 0; a <= panelList.Count - 1; a++)
        {
            if (panelList[a].activeInHierarchy == true)
            {
                noPanel = false;
                panelToUse = panelList[a];
                ChangeMenuButtons();
                break;
            }
        }
        if (noPanel == true)
        {
            panelToUse = null;
            ChangeMenuButtons();
        }
            

    }

    void ChangeMenuButtons()
    {
        if (panelToUse)
        {
            buttonList = panelToUse.GetComponentsInChildren<Button>();
        }
        else
        {
            buttonList = null;
        }
    }

    void NavigateInMenus()
    {
        // Handles a new panel with fewer buttons than the old index; the selection goes back to
        // the first button and the delay restarts.
        if (buttonSelected >= buttonList.Length)
        {
            buttonSelected = 0;
            buttonDelay = buttonDelaySet;
        }
        
        // The selection is forced onto a button only while at least one joystick name is reported.
        if (Input.GetJoystickNames().Length > 0)
        {
            buttonList[buttonSelected].Select();
        }

        if (buttonDelay <= 0)
        {
            if (Input.GetButtonDown("x360 Button A"))
            {
                buttonSelected = 0;
                buttonDelay = buttonDelaySet;
            }

            if (Input.GetButtonDown("x360 Button B"))
            {
                // The back button is looked up by name on each press. The reference is cleared
                // after the click so it is not reused on a later panel.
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

            // Either axis counts, and both checks can fire in one frame when the stick is pushed
            // diagonally.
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
            buttonDelay -= deltaTime;
        }

        
    }

    /// <summary>
    /// Steps forward or back with wrap-around and skips buttons that are not interactable by
    /// recursing. Recursion stops when it returns to buttonFrom. For example, with 3 buttons, index
    /// 2 selected and button 0 disabled, a forward step wraps to 0 and then lands on 1.
    /// </summary>
    void MenuPreviousNextButton(int upDown, int buttonFrom = -1)
    {
        if (buttonFrom < 0)
        {
            buttonFrom = buttonSelected;
        }
        //From up to down the menu
        if (upDown == 1)
        {
            //End of the menu
            if (buttonSelected >= buttonList.Length - 1)
            {
                buttonSelected = 0;
            }
            else
            {
                buttonSelected += 1;
            }
            
            if (!buttonList[buttonSelected].interactable && buttonSelected != buttonFrom)
            {
                MenuPreviousNextButton(1, buttonFrom);
            }
        }

        if (upDown == -1)
        {
            if (buttonSelected <= 0)
            {
                buttonSelected = buttonList.Length - 1;
            }
            else
            {
                buttonSelected -= 1;
            }

            if (!buttonList[buttonSelected].interactable && buttonSelected != buttonFrom)
            {
                MenuPreviousNextButton(-1, buttonFrom);
            }

        }

        // Every step restarts the delay, so holding the stick moves once per buttonDelaySet
        // seconds.
        buttonDelay = buttonDelaySet;
    }
}
