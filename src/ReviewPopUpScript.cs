using UnityEngine;

/// <summary>The review pop-up: rate opens the store page and stops it from showing again.</summary>
public class ReviewPopUpScript : MonoBehaviour
{
	public void OnRateButton()
	{
		Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
		SecuredPlayerPrefs.SetInt("DoNotShowReviewPopUp", 1);
		SecuredPlayerPrefs.Save();
		ClosePopUp();
	}

	public void OnLaterButton()
	{
		ClosePopUp();
	}

	void ClosePopUp()
	{
		GameObject.Find("GameSceneManager").SendMessage("OnReviewPopUpClosed");
		Destroy(gameObject);
	}
}
