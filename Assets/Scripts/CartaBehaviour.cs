using UnityEngine;

public class CartaBehaviour : StateMachineBehaviour {

    /// <summary>
    /// Countdown in seconds, re-randomised to 0.5–2 s on each entry into the state.
    /// </summary>
    private float fTimeNextChange;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName("Base.animation"))
        {
            fTimeNextChange = Random.Range(0.5f, 2f);
        }
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName("Base.animation"))
        {
            fTimeNextChange = fTimeNextChange - Time.deltaTime;

            // Once the countdown reaches zero, the trigger is set on every update until the state
            // is left.
            if (fTimeNextChange <= 0.0f)
            {
                animator.SetTrigger("Atencion");
            }
        }
    }

}
