using UnityEngine;
using UnityEngine.UI;

/// <summary>The game-over panel of story mode: shows what killed the hero; retry restarts the stage.</summary>
public class GameOverScript : MonoBehaviour
{
	public enum CAUSEOFDEATH { MonsterA, MonsterB, MonsterC };

	public Text txtCause;

	public void ShowGameOver(CAUSEOFDEATH cause)
	{
		txtCause.text = localString.GetLocalizedStringInStoryMode("STORY_GAMEOVER_" + cause.ToString().ToUpper());
		gameObject.SetActive(true);
	}

	public void OnRetryButton()
	{
		gameObject.SetActive(false);
		GameObject.Find("GameSceneManager").SendMessage("RestartCurrentStage");
	}
}
