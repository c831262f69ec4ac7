/*
 * Moves a collected item in a straight screen-space line from where it spawned to its HUD counter,
 * keeping its depth from the camera. It then triggers the counter's bounce and destroys itself.
 * The target comes from UIFeedBackManager by item type. Life has no HUD target, so it flies toward
 * the screen point of the world origin.
 */
using UnityEngine;
using TPManagedDLL;

public class UIFeedbackFX : MonoBehaviour {

    public enum UIFeedbackList
    {
        Coin = 0,
        PunkCoin = 1,
        Message = 2,
        Life = 3,
    
    }

    public UIFeedbackList tipoObjeto;

    public float fSpeed = 10f;

    Vector3 v3FinalPos;
    Vector3 v3OrgPos;

    Vector3 v3Position;

    UIFeedBackManager oUIFeedbackManager;

    GameObject oCameraGO;
    Camera oCamera;


    // Use this for initialization
    void Start () {

        oUIFeedbackManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().oUIFeedbackManager;

        oCameraGO = GameObject.FindWithTag("MainCamera");
        oCamera = oCameraGO.GetComponent<Camera>();

        // The origin's screen point gives the z depth used when converting back to world space.
        // For Life it is also the target.
        v3FinalPos = Vector3.zero;
        v3FinalPos = oCamera.WorldToScreenPoint(v3FinalPos);
        float z = v3FinalPos.z;

        //target pos
        if (tipoObjeto == UIFeedbackList.Coin)
        {
            v3FinalPos = oUIFeedbackManager.GetUICoinPosition();
            v3FinalPos.z = z;

        }
        else
        {
            if (tipoObjeto == UIFeedbackList.PunkCoin)
            {
                v3FinalPos = oUIFeedbackManager.GetUICoinPunkPosition();
                v3FinalPos.z = z;
            }
            else
            {
                if (tipoObjeto == UIFeedbackList.Message)
                {
                    // Messages always fly to the second message icon.
                    v3FinalPos = oUIFeedbackManager.GetUIMessage2Position();
                    v3FinalPos.z = z;
                }
            } 
        }

        v3OrgPos = oCamera.WorldToScreenPoint(this.transform.position);

        v3Position = v3OrgPos;
    }

     void LateUpdate()
    {
       
        // The direction is taken from the fixed start, not the current position, so the path is
        // straight. The speed is fSpeed*10 pixels per second, 100 by default.
        Vector3 v3Dir = v3FinalPos - v3OrgPos;
        v3Dir.Normalize();

        v3Position += v3Dir * Time.deltaTime * fSpeed * 10f;

        Vector3 v3NewPosition = oCamera.ScreenToWorldPoint(v3Position);

        transform.position = v3NewPosition;

        // The dot product turns zero or negative once the item reaches or passes the target, even
        // if a step jumps past it.
        float positionDot = Vector3.Dot(v3Dir, (v3FinalPos - v3Position));
        if (positionDot <= 0f )
        {
            // Only coins and punk coins trigger a bounce; messages and lives are just destroyed.
            if (tipoObjeto == UIFeedbackList.Coin)
            {
                oUIFeedbackManager.SetCoinBoucingFX();
            }
            else
            {
                if (tipoObjeto == UIFeedbackList.PunkCoin)
                {
                    oUIFeedbackManager.SetCoinPunkBoucingFX();
                }

            }

            Destroy(this.gameObject);
            
        }
    }
}
