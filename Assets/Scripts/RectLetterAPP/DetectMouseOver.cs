/*
 * Keeps isOver true while the pointer is over this object, using the EventSystem enter and exit
 * callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DetectMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool isOver;

    public void OnPointerEnter(PointerEventData eventData)
    {
        isOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isOver = false;
    }

}
