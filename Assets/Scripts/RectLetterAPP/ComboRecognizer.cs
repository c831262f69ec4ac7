using UnityEngine;
using UnityEngine.UI;

public class ComboRecognizer : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
        
    }

    void CheckShape() {
    }
}
