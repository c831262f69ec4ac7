/*
 * When the scene starts, makes LevelNumber the current level in TPGameManager with an empty level
 * name, and marks that world as unlocked.
 */
using UnityEngine;

using TPManagedDLL;

public class LevelController : MonoBehaviour {
	
	#region Variables
    [Header("Level # [0-4]")]
    [Tooltip("Used when playing the level from the editor")]
    public int LevelNumber;

    #endregion
    private const string m_sXTPrefix = "TPGameManager";
	void Start () 
	{
        XTrace4.XTRACEX (XTrace4.EVerbosity.Warning, "Game", m_sXTPrefix, "=>LevelController::Start() {0}");
		TPGameManager.SetCurrentLevel(LevelNumber, string.Empty);
		TPGameManager.SetWorldWasUnlocked (LevelNumber);

	}

	// Update is called once per frame
	void Update () 
	{
	}
}
