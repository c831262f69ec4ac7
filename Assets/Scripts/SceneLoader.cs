/*
 * Loads the scene at the configured build index once, after a delay. On the "intro" scene it waits
 * 1 second, shows the loading panel and stretches the loading bar with the load progress, and
 * Escape quits. Any other scene waits 3 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {

	//
	//	Not load a new scene again (pass only once)
	private	bool loadScene = false;
    [SerializeField]
	private	int scene;

	[SerializeField]
	public GameObject PanelLoading;

	public GameObject LoadingBar;

	// Use this for initialization
	public void Start () 
	{
		if (SceneManager.GetActiveScene().name == "intro")
		{
			PanelLoading.SetActive(true);
		}
		
	}
	
	// Update is called once per frame
    public void Update()
    {
		if(SceneManager.GetActiveScene().name == "intro")
		{
			Go ();
			if (Input.GetKey(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
		else
		{
        	Go();
		}
    }

    public void Go()
    {
        if (!loadScene)
        {
            loadScene = true;  //	No entrar nuevamente
            
            // Load the new Scene		+	after some seconds
            StartCoroutine(LoadNewScene());
        }
    }
    
    IEnumerator LoadNewScene()
    {		
		
		if(SceneManager.GetActiveScene().name == "intro")
		{
			yield return new WaitForSeconds(1); 
		}
		else
		{
	    	yield return new WaitForSeconds(3);		
		}
		AsyncOperation async = SceneManager.LoadSceneAsync(scene);		
		while(!async.isDone)
		{
				
			if(SceneManager.GetActiveScene().name == "intro")
			{
				Vector3 newScale = LoadingBar.GetComponent<RectTransform>().localScale;
				// Progress runs from 0 to 1, so the bar's x scale fills from empty to full.
				newScale.x = async.progress;
				LoadingBar.GetComponent<RectTransform>().localScale = newScale;
			}
			yield return null;
		}

    }

	/// <summary>
	/// This only takes effect if it is called before the coroutine reaches LoadSceneAsync.
	/// </summary>
	public	void	SetScene(int sceneToLoad)
	{
		scene = sceneToLoad;
	}
}
