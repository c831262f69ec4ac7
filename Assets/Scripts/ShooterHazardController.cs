/*
 * A hazard that fires bullets leftward at the player. When the player is less than 15 units to its
 * left and fireRate seconds have passed since the last shot, it triggers the cannon animation. One
 * second later it plays the shot sound and spawns a bullet pushed left. Player, the controllers
 * and the base Start and Update come from HazardController.
 */
using UnityEngine;
using System.Collections;
using TPManagedDLL;

public class ShooterHazardController : HazardController {

	public Transform ShootPosition;

	public GameObject BulletPrefab;

	public	float	fireRate;
	public	float	bulletSpeed;

	/// <summary>
	/// This starts at 0, so the first shot happens as soon as Time.time exceeds fireRate.
	/// </summary>
	private	float	shootingTime;


	// Use this for initialization
	void Start () 
	{
		base.Start ();	//	El parent
	}
	
	// Update is called once per frame
	void Update () 
	{
		base.Update ();

		if(interfaceController.IsGamePaused() || gameController.PanelGameOver.activeInHierarchy) 	//	Not active if game is stopped
			return;
		// The difference is also below 15 when the player is past the hazard, so Shoot checks the
		// side again.
		if(transform.position.x - Player.transform.position.x < 15)
		{
			if (Time.time - shootingTime > fireRate)
			{
				shootingTime = Time.time;
				this.Shoot ();
			} 
		}
	}

	void Shoot()
	{
		if (Player.transform.position.x > transform.position.x) 
		{
		    return;
		}

		//	Animacion cañon + sonido + DELAY + Create bullet
		GetComponentInChildren<Animator> ().SetTrigger ("Shoot");
		// The one-second delay lets the cannon animation play before the bullet appears.
		StartCoroutine (RealShoot (1));
	}

	IEnumerator RealShoot(float delay)
	{
		yield return new WaitForSeconds (delay);
		
		//	sonido
		Singleton<SoundSourceManager>.Instance.PlayOneShoot(Singleton<GameSounds>.Instance.soundBalloonShot, Singleton<GameSounds>.Instance.volSoundBalloonShot);
		
		
			
		//	Bullet	
		GameObject NewBullet = Instantiate (BulletPrefab, ShootPosition.position, Quaternion.identity);

		// This is a single Force-mode push. After it, the bullet moves under physics alone.
		NewBullet.GetComponent<Rigidbody2D> ().AddForce (Vector2.left*bulletSpeed, ForceMode2D.Force);
	}
}
