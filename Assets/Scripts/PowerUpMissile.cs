/*
 * Destroys the object this component is attached to twenty seconds after it starts.
 */
using UnityEngine;
using System.Collections;

class PowerUpMissile : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(SelfDestructionTimer());
    }

    System.Collections.IEnumerator SelfDestructionTimer() {
		
		yield return new WaitForSeconds(20.0f);
		DestroyImmediate(this.gameObject);
	}
	
	void Update()
    {
    }
}
