/*
 * Makes the object pulse by growing its uniform scale at scaleSpeed per second up to maxScale,
 * then shrinking back to minScale, and repeating.
 */
using UnityEngine;

public class HazardSizer : MonoBehaviour {

	public float scale = 0.5f;
	public float minScale = 0.5f;
	public float maxScale = 0.6f;
	public float scaleSpeed = 0.1f;
	private string upordown = "up";
	
	void Start () {
	
	}

	void LateUpdate ()
	{
		if (upordown == "up") {

			scale += scaleSpeed * Time.deltaTime;

			if (scale > maxScale) {
				scale = maxScale;
				upordown = "down";
			}
		} else {
		
			scale -= scaleSpeed * Time.deltaTime;

			if (scale < minScale) {
				scale = minScale;
				upordown = "up";
			}
		}

		transform.localScale = new Vector3(scale,scale,scale);
	}

}
