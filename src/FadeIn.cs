using UnityEngine;

/// <summary>
/// Fades a map object or monster image in, as CanvasFadeIn does, through the CanvasGroup that the
/// image's object carries.
/// </summary>
public class FadeIn : CanvasFadeIn
{
	public void RunFadeInScript()
	{
		RunCanvasFadeInScript(0.5f);
	}
}
