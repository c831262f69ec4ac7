/*
 * Removes its object after the configured bullet lifetime, when the game is paused by game over,
 * or on any 2D collision.
 */
using UnityEngine;

public class SelfDestruction : MonoBehaviour {
	public	float	fDuration;
	private	float	startTime;
	private	InterfaceController	IC;

	// Use this for initialization
	void Start () 
	{
		startTime = Time.time;
		IC = GameObject.FindGameObjectWithTag("GameController").GetComponent<InterfaceController>();

	}
	
	// Update is called once per frame
	void Update () 
	{
		// The lifetime comes from GameConfig's bulletLifetime, not from fDuration.
		if (Time.time - startTime > GameConfig.gameConfig.bulletLifetime)
		{
			Destroy (this.gameObject);
		}
		if (IC.IsGamePausedByGameOver())
		{
			Destroy (this.gameObject);
		}
	}

	void OnCollisionEnter2D(Collision2D other) 
	{
		Destroy(this.gameObject);
	}

}
