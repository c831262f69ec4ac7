/*
 * Flies an object tagged "Coin" from where it stood at Start toward a fixed point while shrinking
 * it to a fixed scale, then destroys it. Start sets coinTouched, so the flight begins on the first
 * FixedUpdate, which also turns off the BoxCollider2D.
 */
using UnityEngine;

public class HitReaction : MonoBehaviour
{

    private bool coinTouched;

    private float previousTimeSinceStartup;
    private float realTimeSinceStartup;
    private float deltaTime;

    private float startPosX;
    private float startPosY;
    private float startPosZ;
    private float startScale;


    private float objectivePosX;
    private float objectivePosY;
    private float objectivePosZ;
    private float objectiveScale;

    public float timer;

    // Use this for initialization
    void Start()
    {

        coinTouched = true;

        startPosX = transform.position.x;
        startPosY = transform.position.y;
        startPosZ = transform.position.z;
        startScale = transform.localScale.x;

        if (transform.tag == "Coin")
        {
            objectivePosX = -9.33f;
            objectivePosY = 3.23f;
            objectivePosZ = 0f;
            objectiveScale = 0.05f;
        }

    }

    void FixedUpdate()
    {

        // previousTimeSinceStartup is reset to the current time minus 1 just before the
        // subtraction, so deltaTime comes out near 1 on each step. timer therefore grows by about
        // 0.01 per FixedUpdate, roughly 100 steps in all.
        previousTimeSinceStartup = Time.realtimeSinceStartup - 1f;

        realTimeSinceStartup = Time.realtimeSinceStartup;
        deltaTime = realTimeSinceStartup - previousTimeSinceStartup;
        previousTimeSinceStartup = realTimeSinceStartup;

        if (coinTouched == true && transform.tag == "Coin")
        {
            GetComponent<BoxCollider2D>().enabled = false;
            CoinToCanvas();

            // Once the sum reaches 1 or passes it slightly, the else branch sets it to exactly 1,
            // which the == check in CoinToCanvas needs on the next step.
            if (timer < 1)
            {
                timer = timer + deltaTime / 100f;
            }else{
                timer = 1;
            }
        }


    }

    void CoinToCanvas()
    {

        float newPosX = Mathf.Lerp(startPosX, objectivePosX, timer);
        float newPosY = Mathf.Lerp(startPosY, objectivePosY, timer);
        float newPosZ = Mathf.Lerp(startPosZ, objectivePosZ, timer);
        float newScale = Mathf.Lerp(startScale, objectiveScale, timer);

        transform.position = new Vector3(newPosX, newPosY, newPosZ);
        transform.localScale = new Vector3(newScale, newScale, newScale);

        if (timer == 1)
        {
            Destroy(this.gameObject);
        }

    }
}
