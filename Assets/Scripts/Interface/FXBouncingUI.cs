/// <summary>
/// http://forum.unity3d.com/threads/moonbouncing-much-closer-feel-to-the-lucky-frog-jump-needs-better-rotation.203637/
/// </summary>
using UnityEngine;

namespace TPManagedDLL
{
    /// <summary>
    /// Pulses the object's scale around the scale saved in Awake, using a sine wave whose range
    /// shrinks toward 1 over the duration, then restores the saved scale.
    /// </summary>
    public class FXBouncingUI : MonoBehaviour
    {

        public float fMaxScale = 2.2f;
        public float fMinScale = 0.6f;
        public float fDuration = 0.8f;
        public float fVelocidad = 2.0f;
        /// <summary>
        /// v3OrgScale is the base every pulse multiplies. fTimerFX holds the seconds left, and -100
        /// means idle. fCurrentDuration is the length of the running pulse.
        /// </summary>
        private Vector3 v3OrgScale;
        private float fTimerFX;
        private float fCurrentDuration;


        // Use this for initialization
        void Awake()
        {
            v3OrgScale = gameObject.transform.localScale;
            fTimerFX = -100f;
            fCurrentDuration = fDuration;
            
        }

        // Use this for initialization
        void Start()
        {

        }

        public void InitEffect()
        {
            enabled = true;

            // A pulse starts only when less than 0.1 s is left. Repeated calls during a pulse,
            // such as many coins arriving, don't restart it.
            if (fTimerFX < 0.1f)
            {
                fTimerFX = fDuration;
                fCurrentDuration = fDuration;
            }
        }

        /// <summary>
        /// Unlike InitEffect, this restarts even during a pulse and does not set enabled.
        /// </summary>
        public void InitEffectWithDuration(float fCustomDuration)
        {
            fTimerFX = fCustomDuration;
            fCurrentDuration = fCustomDuration;
        }

        void FixedUpdate()
        {

            if (fTimerFX > 0)
            {
                // Progress is taken before the timer drops, so the first frame is at progress 0.
                float fProgress = 1.0f - (fTimerFX / fCurrentDuration);

                fTimerFX -= Time.deltaTime;

                if (fProgress <= 1.0f)
                {

                    // _t swings from 0 to 1, fVelocidad times over the duration. With defaults at
                    // progress 0, the range is 0.6 to 2.2 and _t is 0.5, giving scale 1.4. At
                    // progress 0.5 the range is 0.8 to 1.6 and sin(2π) is 0, giving 1.2.
                    float _t = 0.5f * (1.0f + Mathf.Sin(2.0f * Mathf.PI * fProgress * fVelocidad));
                    float _min = Mathf.Lerp(fMinScale, 1.0f, fProgress);
                    float _max = Mathf.Lerp(fMaxScale, 1.0f, fProgress);
                    float _scale = _min + (_max - _min) * _t;

                    gameObject.transform.localScale = this.v3OrgScale * _scale;
                }
                else
                {
                    gameObject.transform.localScale = v3OrgScale;
                }
            }
            else
            {
                gameObject.transform.localScale = v3OrgScale;
            }

           

        }

    }
}
