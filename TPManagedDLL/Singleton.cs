using UnityEngine;

namespace TPManagedDLL
{
    /// <summary>
    /// Singleton de MonoBehaviour: Instance busca el objeto vivo de tipo T o crea un GameObject
    /// con T, que se mantiene entre cargas de escena.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T m_oInstance;

        public static T Instance
        {
            get
            {
                // Unity's == null is also true for a destroyed object, so a destroyed instance is
                // looked up or rebuilt.
                if (m_oInstance == null)
                {
                    m_oInstance = (T)FindObjectOfType(typeof(T));
                    if (m_oInstance == null)
                    {
                        GameObject oSingleton = new GameObject("(singleton) " + typeof(T).ToString());
                        // Only a created object survives scene loads; a found one keeps its own
                        // lifetime.
                        DontDestroyOnLoad(oSingleton);
                        m_oInstance = oSingleton.AddComponent<T>();
                    }
                }
                return m_oInstance;
            }
        }
    }
}
