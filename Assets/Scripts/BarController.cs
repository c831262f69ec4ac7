/*
 * Animates a UI bar's horizontal scale toward a target set by SetScale and colours it according to
 * valueType. For HP the bar eases toward the target in both directions. Below 0.3 it turns red and
 * raises the Animator's DeathIsComing flag, which SetScale clears once a target of 0.3 or more
 * arrives. For XP the bar only grows, and its colour steps through four bands chosen by the
 * target.
 */
using UnityEngine;

public class BarController : MonoBehaviour {

    public ValueType valueType;

    /// <summary>
    /// Target scale; Start sets it to the current scale, replacing any SetScale call made before
    /// Start.
    /// </summary>
    private Vector3 m_v3NewScale;
    private Color m_colorStartColor;
    private Color m_colorDeathIsComingColor;

	// Use this for initialization
	private void Start ()
    {
        m_v3NewScale = GetComponent<RectTransform>().localScale;
        m_colorStartColor = new Color(0.2f, 0.8f, 0.2f);
        m_colorDeathIsComingColor = new Color(0.8f, 0.2f, 0.2f);
        GetComponent<UnityEngine.UI.Image>().color = m_colorStartColor;
    }
	
	// Update is called once per frame
	private void Update ()
    {
        RectTransform oRectTranform = GetComponent<RectTransform>();
        Vector3 v3Scale = oRectTranform.localScale;

        if (valueType == ValueType.HP)
        {
            if (v3Scale.x != m_v3NewScale.x)
            {
                float fSign = Mathf.Sign(m_v3NewScale.x - v3Scale.x);
                // Moves at most 0.2 per second, and Min stops overshoot: at 0.5 with a target of
                // 0.45 and deltaTime 0.1, the step is 0.02, giving 0.48.
                v3Scale.x = v3Scale.x + fSign * Mathf.Min(0.2f * Time.deltaTime, Mathf.Abs(m_v3NewScale.x - v3Scale.x));
                oRectTranform.localScale = v3Scale;
            }

            if (v3Scale.x < 0.3f)
            {
                GetComponent<UnityEngine.UI.Image>().color = m_colorDeathIsComingColor;

                Animator oAnimator = GetComponent<Animator>();
                if (!oAnimator.GetBool("DeathIsComing"))
                {
                    oAnimator.SetBool("DeathIsComing", true);
                }
            }
            
        }
        else if (valueType == ValueType.XP)
        {
            if (v3Scale.x < m_v3NewScale.x)
            {
                v3Scale.x += 0.2f * Time.deltaTime;
                oRectTranform.localScale = v3Scale;
            }
            else
            {
                // Once the target is reached or passed, it is set to the current scale, so a lower
                // XP target is dropped unless it is applied with bDeGolpe.
                m_v3NewScale = v3Scale;
            }
        }
        
    }

    public void SetScale(Vector3 v3Scale, bool bDeGolpe = false)
    {
        m_v3NewScale = v3Scale;

        UnityEngine.UI.Image oImage = GetComponent<UnityEngine.UI.Image>();

        if (valueType == ValueType.HP)
        {
            if (v3Scale.x >= 0.3f)
            {
                oImage.color = m_colorStartColor;

                Animator oAnimator = GetComponent<Animator>();
                if (oAnimator.GetBool("DeathIsComing"))
                {
                    oAnimator.SetBool("DeathIsComing", false);
                }
            }            
        }
        else if (valueType == ValueType.XP)
        {
            // Bands are quarters of the full bar: up to 0.25, up to 0.5, up to 0.75, then above.
            if (v3Scale.x <= 0.25f)
            {
                oImage.color = new Color(0.6f, 0.4f, 0.2f);
            }
            else if (v3Scale.x <= 0.5f)
            {
                oImage.color = new Color(0.6f, 0.6f, 0.2f);
            }
            else if (v3Scale.x <= 0.75f)
            {
                oImage.color = new Color(0.2f, 0.6f, 0.2f);
            }
            else
            {
                oImage.color = new Color(0.2f, 0.9f, 0.2f);
            }
        }

        // bDeGolpe applies the scale at once instead of letting Update animate toward it.
        if (bDeGolpe == true)
        {
            GetComponent<RectTransform>().localScale = v3Scale;
        }
    }
}
