/*
 * When the animator leaves the state that carries this behaviour, pauses the game and calls
 * GameOver(true) on the object tagged GameController.
 */
using UnityEngine;

public class PlayerAnimationController : StateMachineBehaviour {
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		GameObject.FindGameObjectWithTag ("GameController").GetComponent<InterfaceController> ().Pause(true,false);
		GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ().GameOver (true);
	}
}
