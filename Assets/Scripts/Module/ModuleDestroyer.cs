/*
 * Destroys its own GameObject once the player is more than 50 units to the right of the x value
 * set by SetLastElementX.
 */
using UnityEngine;

public class ModuleDestroyer : MonoBehaviour
{
	GameObject			Player;
	public int			id;
	[HideInInspector]
	public bool 		bIsInstance;
	
	private float fLastElementX;
	
	void Start ()
	{
		Player = GameObject.FindGameObjectWithTag ("Player");

	}
	
	public void SetLastElementX (float xMasAlta)
	{
		fLastElementX = xMasAlta;
	}

	void Update ()
	{
		if (Player == null)	{
			return;
		}
		
		float distanceFromPlat = fLastElementX - Player.transform.position.x;	// Distancia al jugador

		// A last element at x 100 and a player at x 151 give -51, so the object is destroyed.
		if (distanceFromPlat < -50f )
		{
			Destroy(gameObject);
		}
	}
}
