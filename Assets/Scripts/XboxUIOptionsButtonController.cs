using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// elementList is set in the Inspector. Elements 0–2 are expected to hold a Toggle, the rest a
/// Button.
/// </summary>
public class XboxUIOptionsButtonController : MonoBehaviour {

    public List<GameObject> elementList = new List<GameObject>();
    Button buttonBack;
    int elementSelected;

    float previousTimeSinceStartup;
    float realTimeSinceStartup;
    float deltaTime;

    public float buttonDelay;
    public float buttonDelaySet;

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
        if (elementList != null && elementList.Count > 0)
        {
            NavigateInMenus();
        }

        realTimeSinceStartup = Time.realtimeSinceStartup;
        deltaTime = (realTimeSinceStartup - previousTimeSinceStartup);
        previousTimeSinceStartup = realTimeSinceStartup;
    }

    void NavigateInMenus()
    {
        // A shortened list can leave the index past the end; it resets to the first element and
        // input waits one delay.
        if (elementSelected >= elementList.Count)
        {
            elementSelected = 0;
            buttonDelay = buttonDelaySet;
        }

        if (Input.GetJoystickNames().Length > 0)
        {
            // The first three elements are selected through their Toggle, the others through their
            // Button.
            if (elementSelected >= 0 && elementSelected <= 2)
                elementList[elementSelected].GetComponentInChildren<Toggle>(true).Select();
            else
                elementList[elementSelected].GetComponentInChildren<Button>(true).Select();

        }

        if (buttonDelay <= 0)
        {
            if (Input.GetButtonDown("x360 Button A"))
            {
                // A only restarts the delay here.
                buttonDelay = buttonDelaySet;
            }

            if (Input.GetButtonDown("x360 Button B"))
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
                    // The index resets before the click so the menu reopens at its first element.
                    elementSelected = 0;
                    buttonBack.onClick.Invoke();
                    buttonBack = null;
                }
            }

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
    /// No start index is tracked, so skipping non-interactable elements needs at least one
    /// interactable element in the list. Example: 5 elements, at 4, +1 wraps to 0.
    /// </summary>
    void MenuPreviousNextButton(int upDown)
    {
        //From up to down the menu
        if (upDown == 1)
        {
            //End of the menu
            if (elementSelected >= elementList.Count - 1)
            {
                elementSelected = 0;
            }
            else
            {
                elementSelected += 1;
            }


            if (elementSelected >= 0 && elementSelected <= 2)
            {
                if (!elementList[elementSelected].GetComponentInChildren<Toggle>().interactable)
                {
                    MenuPreviousNextButton(1);
                }
            }
            else
            { 
                if (!elementList[elementSelected].GetComponentInChildren<Button>().interactable)
                {
                    MenuPreviousNextButton(1);
                }
            }
        }

        if (upDown == -1)
        {
            if (elementSelected <= 0)
            {
                elementSelected = elementList.Count - 1;
            }
            else
            {
                elementSelected -= 1;
            }


            if (elementSelected >= 0 && elementSelected <= 2)
            {
                if (!elementList[elementSelected].GetComponentInChildren<Toggle>().interactable)
                {
                    MenuPreviousNextButton(-1);
                }
            }
            else
            {
                if (!elementList[elementSelected].GetComponentInChildren<Button>().interactable)
                {
                    MenuPreviousNextButton(-1);
                }
            }
        }

        // Every move restarts the repeat delay.
        buttonDelay = buttonDelaySet;
    }
}
