using UnityEngine;

/// <summary>
/// Moves the missile right at a constant speed while it bobs on a sine wave around its spawn
/// height.
/// </summary>
public class MisilBehaviourScript : MonoBehaviour {
	
	GameController 			gameController;
	InterfaceController 	interfaceController;
	
	float fCreationTime;		// Time in which the missile was created
	float fCreationY;			// Initial position of the missile.
	
	// Use this for initialization
	void Start () {
		
		// Requires one object tagged "GameController" that carries both GameController and
		// InterfaceController.
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		interfaceController = GameObject.FindGameObjectWithTag("GameController").GetComponent<InterfaceController>();
		
		fCreationTime = Time.time;
		fCreationY = transform.position.y;
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
	/// <summary>
	/// While paused, the missile keeps its position.
	/// </summary>
	void LateUpdate () {
		// Prevent the missile from moving while the game is paused.
		if (interfaceController.IsGamePaused ()) {
			return;
		}

		float speed = 4.5f;
		
		if (speed > 0 && gameController.IsGameStarted()) {
			// The phase runs from the spawn time. Multiplying by 6 gives a period of about 1.05 s
			// (2π/6), with an amplitude of 1 unit.
			float sin = Mathf.Sin((Time.time - fCreationTime) * 6);
			// Moves 4.5 units per second regardless of frame rate.
			float FixSpeed = speed * Time.deltaTime;
			
			// The two-argument Vector3 sets z to 0.
			transform.position = new Vector3 (this.transform.position.x + FixSpeed, fCreationY + sin);
		}
	}
}
