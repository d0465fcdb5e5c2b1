using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades this object's Image in, from alpha 0 to 1 over totalPlayTime seconds, in the manner of
/// CanvasFadeIn. The object must carry an Image.
/// </summary>
public class FadeIn : MonoBehaviour
{
	float timePassed;
	bool bRun;
	float alphaValue;
	float totalPlayTime = 0.5f;

	public void RunFadeInScript(float playTime = 0.5f)
	{
		alphaValue = 0f;
		timePassed = 0f;
		SetAlpha();
		totalPlayTime = playTime;
		bRun = true;

		StartCoroutine(FadeInCR());
	}

	IEnumerator FadeInCR()
	{
		while (bRun)
		{
			yield return new WaitForSeconds(0f);

			timePassed += Time.deltaTime;
			if (timePassed >= 0.02f)
			{
				alphaValue += (timePassed / totalPlayTime);
				SetAlpha();

				if (alphaValue >= 1f)
					bRun = false;

				timePassed = 0f;
			}
		}

		alphaValue = 1f;
		SetAlpha();
	}

	void SetAlpha()
	{
		Image lImage = GetComponent<Image>();
		Color lColor = lImage.color;
		lColor.a = alphaValue;
		lImage.color = lColor;
	}
}
