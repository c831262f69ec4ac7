using UnityEngine;

public class PowerUpReaction : MonoBehaviour {


    

    // Use this for initialization
    void Awake () {
        
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        
    }
}
