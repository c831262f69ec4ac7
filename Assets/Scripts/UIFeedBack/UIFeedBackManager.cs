/*
 * At Start, converts the positions of the coin and punk coin HUD icons and three message icons to
 * screen coordinates with the main camera and caches them. UIFeedbackFX reads these as flight
 * targets and asks for the counter bounce when a flying item arrives. The positions are computed
 * once, so HUD moves after Start are not seen by callers. A missing coin tag logs an error and
 * pauses the editor.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

namespace TPManagedDLL
{
    public class UIFeedBackManager : MonoBehaviour
    {

        /// <summary>
        /// z is set to 0 so only screen x and y are kept; callers supply their own depth.
        /// </summary>
        Vector3 v3PosCoinCanvas = Vector3.zero;

        Vector3 v3PosCoinPunkCanvas = Vector3.zero;

        Vector3 v3PosMessage1Canvas = Vector3.zero;

        Vector3 v3PosMessage2Canvas = Vector3.zero;

        Vector3 v3PosMessage3Canvas = Vector3.zero;

        GameObject oUICoinCanvas;

        GameObject oUICoinPunkCanvas;

        GameObject oUIMessageIcon1;

        GameObject oUIMessageIcon2;

        GameObject oUIMessageIcon3;


        void Start()
        {
            // The scene needs an object tagged MainCamera with a Camera, or this Start throws.
            GameObject oCameraGO = GameObject.FindWithTag("MainCamera");
            Camera oCamera = oCameraGO.GetComponent<Camera>();

            oUICoinCanvas = GameObject.FindWithTag("CanvasCoinIcon");
            if (oUICoinCanvas != null)
            {
                v3PosCoinCanvas = oCamera.WorldToScreenPoint(oUICoinCanvas.transform.position);
                v3PosCoinCanvas.z = 0;
            }
            else
            {
                Debug.LogError("No encontrado objeto con Tag:CanvasCoinIcon");
                // Debug.Break pauses the editor so the missing tag is noticed; the cached position
                // stays zero.
                Debug.Break();
            }

            oUICoinPunkCanvas = GameObject.FindWithTag("CanvasCoinPunkIcon");
            if (oUICoinPunkCanvas != null)
            {
                v3PosCoinPunkCanvas = oCamera.WorldToScreenPoint(oUICoinPunkCanvas.transform.position);
                v3PosCoinPunkCanvas.z = 0;
            }
            else
            {
                Debug.LogError("No encontrado objeto con Tag:CanvasCoinPunkIcon");
                Debug.Break();

            }

            //--------------------------------

            GameObject oGOCanvas = GameObject.Find("Canvas");

            // The path is relative to the object named Canvas. The message icons are not
            // null-checked, unlike the coin icons.
            oUIMessageIcon1 = PMUtils.FindObjectInChildren(oGOCanvas, "Panel Interface/UIMessages/MessageIcon1", false, false, true);
            v3PosMessage1Canvas = oCamera.WorldToScreenPoint(oUIMessageIcon1.transform.position);
            v3PosMessage1Canvas.z = 0;


            oUIMessageIcon2 = PMUtils.FindObjectInChildren(oGOCanvas, "Panel Interface/UIMessages/MessageIcon2", false, false, true);
            v3PosMessage2Canvas = oCamera.WorldToScreenPoint(oUIMessageIcon2.transform.position);
            v3PosMessage2Canvas.z = 0;

            oUIMessageIcon3 = PMUtils.FindObjectInChildren(oGOCanvas, "Panel Interface/UIMessages/MessageIcon3", false, false, true);
            v3PosMessage3Canvas = oCamera.WorldToScreenPoint(oUIMessageIcon3.transform.position);
            v3PosMessage3Canvas.z = 0;

            this.enabled = true;
           
        }

        void Update()
        {

        }

        /// <summary>
        /// Bounces only if the icon has an FXBouncingUI. InitEffect ignores calls during a pulse,
        /// so many arrivals give one bounce.
        /// </summary>
        public void SetCoinBoucingFX()
        {
            if (oUICoinCanvas != null)
            {
                FXBouncingUI opBouncingFX = oUICoinCanvas.GetComponent<FXBouncingUI>();

                if (opBouncingFX != null)
                {
                    opBouncingFX.InitEffect();
                }
            }
        }

        public void SetCoinPunkBoucingFX()
        {
            if (oUICoinPunkCanvas != null)
            {
                FXBouncingUI opBouncingFX = oUICoinPunkCanvas.GetComponent<FXBouncingUI>();
                if (opBouncingFX != null)
                {
                    opBouncingFX.InitEffect();
                }
            }
        }

        public Vector3 GetUICoinPosition()
        {
            return v3PosCoinCanvas;
        }

        public Vector3 GetUICoinPunkPosition()
        {
            return v3PosCoinPunkCanvas;
        }

        public Vector3 GetUIMessage1Position()
        {
            return v3PosMessage1Canvas;
        }

        public Vector3 GetUIMessage2Position()
        {
            return v3PosMessage2Canvas;
        }

        public Vector3 GetUIMessage3Position()
        {
            return v3PosMessage3Canvas;
        }

    }
}
