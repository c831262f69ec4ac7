/*
 * Wraps Unity's Social API. Login starts authentication and records the result in
 * userAuthenticated and in a trace, while the other two methods open the active platform's
 * achievements and leaderboard screens.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using TPManagedDLL;

public class GooglePlayManager : MonoBehaviour {

	public bool userAuthenticated = false;
	
	const string m_sXTPrefix = "GooglePlayMngr";


	// Use this for initialization
	void Start () {
		
	}
	
	//登入GPlay
	public void Login()
	{
		// The result arrives through the callback, so userAuthenticated stays false until the
		// callback runs.
		Social.localUser.Authenticate((bool success) =>
		{
            // handle success or failure
            if (success) {
				userAuthenticated = true;
                XTrace4.XTRACEX("Game", m_sXTPrefix, "#:User Authenticated");
			} else {
                userAuthenticated = false;
                XTrace4.XTRACEX("Game", m_sXTPrefix, "#!User NOT Authenticated");
			}
		});

	}
	//呼叫UI
	public void ShowAchievementsUI()
	{
		Social.Active.ShowAchievementsUI();

	}
	//顯示排行榜UI
	public void ShowLeaderboardsUI()
	{
		Social.Active.ShowLeaderboardUI();
	}
}
