using UnityEngine;


/// <summary>
/// Adds no behaviour; both Unity callbacks are empty.
/// </summary>
public class StartAppBackPlugin : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
