/*
 * Shows a two-logo splash, then loads the next scene. Start shows InitialLogo and hides
 * SecondLogo, Update moves one timer through both phases, and once both are done it starts
 * LoadNewScene a single time. A missing logo object ends the sequence early instead of blocking
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TPManagedDLL;

public class InitialLogoController : MonoBehaviour 
{

	public GameObject InitialLogo;
	public float DurationIntialLogo;

	public GameObject SecondLogo;
	public float DurationSecondLogo;

	bool m_bInSecondLogo = false;
	bool m_bLoadScene = false;
	bool m_bFadeFinished = false;

	float m_fTimer = 0f;

	const string m_sXTPrefix = "InitialLogo";

	int m_iNextScene = 1;


	public void Start () 
	{
		XTrace4.XTRACEF("Game", m_sXTPrefix, "#>>>>>>>>>>>> InitialLogoController::Start");

		m_iNextScene = 1;

		m_fTimer = 0.0f;
		m_bFadeFinished = false;
		m_bLoadScene = false;

		if( InitialLogo != null ) 
		{
			InitialLogo.SetActive( true );

			m_bInSecondLogo = false;
			if ( SecondLogo != null )
			{
				SecondLogo.SetActive(false);
			}
		}
	}
	
	// Update is called once per frame
	public void Update () 
	{
		m_fTimer += Time.deltaTime;
		
		// Example: with DurationIntialLogo 2 and DurationSecondLogo 3, the first logo shows for 2
		// s, the timer resets, and the load starts a bit over 3 s later. If InitialLogo is null,
		// m_bInSecondLogo stays false, so the final else finishes at once.
		if( InitialLogo != null && m_bInSecondLogo == false) 
		{
			if(m_fTimer >= DurationIntialLogo)
			{
				m_bInSecondLogo = true;
				
				InitialLogo.SetActive( false );
				if( SecondLogo != null )
				{					
					SecondLogo.SetActive(true);
				}
				
				m_fTimer = 0.0f;
			}
		}
		else if( SecondLogo != null && m_bInSecondLogo == true) 
		{
			
			if(m_fTimer > DurationSecondLogo)
			{
				m_bFadeFinished = true;
			}
		} else
		{
			m_bFadeFinished = true;
		}
		
		// m_bLoadScene makes sure the coroutine starts only once, even though m_bFadeFinished
		// stays true on later frames.
		if( m_bFadeFinished && m_bLoadScene == false)
		{
			m_bLoadScene = true;
			StartCoroutine( LoadNewScene() );
		}
	}
	
	IEnumerator LoadNewScene()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync(m_iNextScene);
		
		{
			yield return new WaitUntil(() => m_bFadeFinished == true);
		}

		while (!async.isDone)
		{
			yield return null;
		}
	}

}
