/*
 * Extends a scrolling background by chaining copies of one segment. When the player comes within
 * 30 units of a segment's right edge, that segment clones itself one sprite-width further right
 * under the same parent, tells the clone about itself, and destroys the segment before it. Each
 * segment spawns at most one follower, so only a few segments exist at once.
 */
using UnityEngine;

public class ProceduralSkyline : MonoBehaviour 
{

	GameObject NewSkyline;
	GameObject PrevSkyline;
	public int instances;
	private bool bEntered;


	private GameController gameController;
	private PlayerController oPlayer;
	/// <summary>
	/// These are the world-space bounds of the child "Skyline" sprite, captured once in Start.
	/// </summary>
	private Vector3 v3SkylineMin;
	private Vector3 v3SkylineMax;





	// Use this for initialization
	void Start () 
	{
		NewSkyline = this.gameObject;

		GameObject	gameControllerObject =  GameObject.FindGameObjectWithTag("GameController");
		gameController = gameControllerObject.GetComponent<GameController>();
		if (gameController == null)
		{
			Debug.LogError("!!!! No encontrado GameController");
			Debug.Break();
		}

		GameObject player = GameObject.FindWithTag("Player");

		if(player != null)
		{
			oPlayer = player.GetComponent<PlayerController>();
		}

		// Without a "Skyline" child, the bounds stay at zero and the spawn distance below is
		// computed from them.
		GetSkylineWorldPos();



	}


	GameObject FindSkylineInChildren(GameObject parent)
	{
		foreach (Transform child in parent.transform)
		{
			if(child.name == "Skyline")
			{
				return child.gameObject;
			}

		}
		return null;
	}

	void GetSkylineWorldPos()
	{
		GameObject skyline = FindSkylineInChildren(NewSkyline);
		if(skyline == null)
		{
			Debug.LogError("!!!! No encontrado Skyline");
			return;
		}



		v3SkylineMin = skyline.GetComponent<SpriteRenderer>().bounds.min;
		v3SkylineMax = skyline.GetComponent<SpriteRenderer>().bounds.max;
	}

	
	// Update is called once per frame
	void Update () 
	{
		// bEntered ensures each segment spawns its follower only once.
		if(oPlayer != null && !bEntered)
		{
			if(oPlayer.transform.position.x > v3SkylineMax.x - 30)
			{
				if(PrevSkyline != null)
				{
					Destroy(PrevSkyline);
				}


				Vector3 v3CurrPos = this.transform.position;




				// The clone is offset by the sprite's world width. For example, a segment at x = 0
				// with a 40-unit-wide sprite spawns its clone at x = 40.
				Vector3 v3SkylineSize = v3SkylineMax - v3SkylineMin;

				Vector3 v3EndCurrrentPos = new Vector3(v3CurrPos.x + v3SkylineSize.x, v3CurrPos.y, v3CurrPos.z);

				GameObject mySpawn = Instantiate(NewSkyline, v3EndCurrrentPos, Quaternion.identity);
				// This is called right after Instantiate and before the clone's own Start, so the
				// clone knows which segment to destroy when it spawns in turn.
				mySpawn.GetComponent<ProceduralSkyline>().SetPrevSkyline(this.gameObject, instances);
				mySpawn.transform.SetParent(transform.parent);


				bEntered = true;
			}
		}
	}


	public void SetPrevSkyline(GameObject prev, int i)
	{
		PrevSkyline = prev;


		// The count is the predecessor's plus one. For example, a source with instances 0 produces
		// "Generated Skyline 1".
		instances = i + 1;
		this.name = "Generated Skyline " + instances;
	}
}
