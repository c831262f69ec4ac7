using UnityEngine;

using TPManagedDLL;




/// <summary>
/// http://forum.unity3d.com/threads/how-to-have-non-mono-components-in-the-inspector.230098/
/// monobehavior proxy so as to code in c# instantiates the game
/// </summary>
public class TPGameManagerProxy : MonoBehaviour
{
    /// <summary>
    /// Awake runs before any component's Start, so tracing and the game manager singleton are ready
    /// before other scripts start.
    /// </summary>
    private void Awake()
    {
        TPManagedDLL.XTrace4.InitializeXTrace(true);
        TPManagedDLL.Singleton <TPGameManager>.Instance.Wellcome();
    }

    // Use this for initialization
    void Start()
    {
       
    }

    public void OnResetGamePressed()
    {
        
    }

    public void OnUnlockAllWorldsPressed()
    {
        
    }

    public void OnUnlockAllCharactersPressed()
    {
       
    }

    public void OnUnlockDistanceMessageObjectives()
    {
      
    }

    public void OnUnlockAllPowerups()
    {
        
    }


};
