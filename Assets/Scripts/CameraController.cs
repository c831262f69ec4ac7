/*
 * Keeps the camera a set distance ahead of the player along x and pulls it back when the death ray
 * gets close. LateUpdate looks up the player by tag and the ray by name until each is found,
 * logging an error every frame while one is missing. It then moves only the camera's x.
 */
using UnityEngine;
using TPManagedDLL;

public class CameraController : MonoBehaviour {

    private Transform oPlayerTransform;
    private Transform oDeathRayTransform;

    /// <summary>
    /// Kept between 0 and 3 and subtracted from the 5-unit lead ahead of the player.
    /// </summary>
    private float fCurrentCameraOffset;

    const string m_sXTPrefix = "CameraCtrl";


    private void Start()
    {
        XTrace4.XTRACEX("Game", m_sXTPrefix, "=>CameraController.Start()");
        fCurrentCameraOffset = 0.0f;
        XTrace4.XTRACEX("Game", m_sXTPrefix, "#< CameraController.Start()");
    }

    private void LateUpdate ()
    {
        if (oPlayerTransform == null)
        {
            GameObject playerGO = GameObject.FindGameObjectWithTag("Player");
            if (playerGO != null)
            {
                oPlayerTransform = playerGO.GetComponent<Transform>();
            }
            else
            {
                XTrace4.XTRACEX(XTrace4.EVerbosity.Error, "Game", m_sXTPrefix, "#?No encuentro el objeto con el tag 'Player'");
            }
        }

        if (oDeathRayTransform == null)
        {
            GameObject goDeathRay = GameObject.Find("Death Ray");
            if (goDeathRay != null)
            {
                oDeathRayTransform = goDeathRay.GetComponent<Transform>();
            }
            else
            {
                XTrace4.XTRACEX(XTrace4.EVerbosity.Error, "Game", m_sXTPrefix, "#?No encontrado el 'Death Ray'");
            }

        }

        if (oPlayerTransform != null)
        {
            if (oDeathRayTransform != null)
            {
                float fDistPlayerToDeathRay = oPlayerTransform.position.x - oDeathRayTransform.position.x;
                // Within 10 units the offset grows by one per second up to 3, otherwise it shrinks
                // back to 0: with the ray 8 behind for 1 second, the offset is 1 and the camera
                // sits at player x + 4.
                if (fDistPlayerToDeathRay < 10.0f)
                {
                    fCurrentCameraOffset = fCurrentCameraOffset + Time.deltaTime;
                    fCurrentCameraOffset = Mathf.Min(fCurrentCameraOffset, 3.0f);
                }
                else
                {
                    fCurrentCameraOffset = fCurrentCameraOffset - Time.deltaTime;
                    fCurrentCameraOffset = Mathf.Max(fCurrentCameraOffset, 0.0f);
                }
            }
            // Runs even without the death ray, keeping the last offset; y and z stay unchanged.
            transform.position = new Vector3(oPlayerTransform.transform.position.x + (5.0f - fCurrentCameraOffset), transform.position.y, transform.position.z);
        }
        
        
    }
}
