using UnityEngine;

public class SelfDestruction : MonoBehaviour {
	public	float	fDuration;
	private	float	lifetime;
	private	InterfaceController	IC;

	// Use this for initialization
	void Start () 
	{
		lifetime = Time.time;
		IC = GameObject.FindGameObjectWithTag("GameController").GetComponent<InterfaceController>();

	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Time.time - lifetime > GameConfig.gameConfig.bulletLifetime)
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
