/*
 * Declares an empty StartAppWrapper MonoBehaviour in the StartApp namespace.
 */
using UnityEngine;

namespace StartApp {
    public class StartAppWrapper : MonoBehaviour {
    
    }
}
