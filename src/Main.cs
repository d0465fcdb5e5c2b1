using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The main menu, on "GameSceneManager" in the scene "Main". It signs in to the game service at
/// start unless the last sign-in was cancelled, and shows the signed-in state.
/// </summary>
public class Main : MonoBehaviour
{
	public GameObject signInButton;
	public GameObject achievementsButton;
	public GameObject leaderboardsButton;

	void Start()
	{
		if (SecuredPlayerPrefs.GetInt("GCGPGSLoginCanceled", 0) == 1)
		{
			ProcessGameServiceNotLoggedIn();
		}
		else
		{
			GSC.GameServiceClass.Instance.Authenticate();
		}
	}

	public void OnSignInButton()
	{
		GSC.GameServiceClass.Instance.Authenticate();
	}

	void ProcessGameServiceLoggedIn()
	{
		signInButton.SetActive(false);
		achievementsButton.SetActive(true);
		leaderboardsButton.SetActive(true);
	}

	void ProcessGameServiceNotLoggedIn()
	{
		signInButton.SetActive(true);
		achievementsButton.SetActive(false);
		leaderboardsButton.SetActive(false);
	}

	public void OnAchievementsButton()
	{
		GSC.GameServiceClass.Instance.ShowAchievementUI();
	}

	public void OnLeaderboardsButton()
	{
		GSC.GameServiceClass.Instance.ShowLeaderboardsUI();
	}

	public void OnStoryButton()
	{
		SceneManager.LoadScene("StoryModeScene");
	}
}
