using UnityEngine;

public class HazardRotator : MonoBehaviour {

	public float speed = 10;

	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Multiplying by deltaTime makes speed degrees per second, independent of frame rate.
		transform.Rotate (Vector3.forward * speed * Time.deltaTime);
	
	}
}
