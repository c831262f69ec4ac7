/*
 * On Awake, moves this MeshRenderer to the "Foreground" sorting layer at sorting order -1.
 */
using UnityEngine;

public class MeshRendererSprite : MonoBehaviour {


	void Awake () {
		GetComponent<MeshRenderer>().sortingLayerName = "Foreground";
		GetComponent<MeshRenderer>().sortingOrder = -1;
	}
}
