/*
 * Tests three game components on a bare object in a freshly reset game, driving time only through
 * Engine.Frame with fixed frame lengths, so each assertion follows from a count of frames.
 */
using UnityEngine;
using Xunit;

public class ComponentTests
{
	static GameObject NewObject()
	{
		Play.Fresh();
		return new GameObject("Component");
	}

	[Fact]
	public void CanvasFadeInRisesToOneOverThePlayTimeAndStopPinsIt()
	{
		GameObject obj = NewObject();
		CanvasGroup cg = obj.AddComponent<CanvasGroup>();
		CanvasFadeIn fade = obj.AddComponent<CanvasFadeIn>();

		fade.RunCanvasFadeInScript(1f);
		// This relies on StartCoroutine stepping the fade to its first yield before returning, so
		// no frame has run yet.
		Assert.Equal(0f, cg.alpha);
		for (int i = 0; i < 10; i++)
		{
			Engine.Frame(0.05f);
		}
		// Ten frames of 0.05 s make 0.5 s of a 1 s fade, so alpha should sit near one half.
		Assert.InRange(cg.alpha, 0.4f, 0.6f);
		for (int i = 0; i < 12; i++)
		{
			Engine.Frame(0.05f);
		}
		// Twenty-two frames, 1.1 s, are past the fade's end, so alpha must be exactly 1.
		Assert.Equal(1f, cg.alpha);

		fade.RunCanvasFadeInScript(1f);
		Engine.Frame(0.05f);
		fade.StopCanvasFadeInScript();
		Assert.Equal(1f, cg.alpha);
		Engine.Frame(0.05f);
		Assert.Equal(1f, cg.alpha);
	}

	[Fact]
	public void ImageRotateStepsByFortyFiveDegreesAndStopKeepsTheAngle()
	{
		GameObject obj = NewObject();
		ImageRotate rotate = obj.AddComponent<ImageRotate>();
		Engine.Frame(0.01f);
		rotate.RunRotateScript();

		Engine.Frame(0.07f);
		// Quaternion.Euler wraps angles into 0 to 360, so a step of minus 45 reads 315. Eight
		// steps make a full turn back to 0, and two more give 270, which must survive the stop.
		Assert.Equal(315f, obj.transform.localRotation.eulerAngles.z);
		for (int i = 0; i < 7; i++)
		{
			Engine.Frame(0.07f);
		}
		Assert.Equal(0f, obj.transform.localRotation.eulerAngles.z);
		Engine.Frame(0.07f);
		Engine.Frame(0.07f);
		rotate.StopRotateScript();
		Engine.Frame(0.07f);
		Assert.Equal(270f, obj.transform.localRotation.eulerAngles.z);
	}

	[Fact]
	public void CharacterSpritesLookUpByKeyAndNumberAndGiveAlphaForUnknownOnes()
	{
		CharacterSprites sprites = NewObject().AddComponent<CharacterSprites>();
		sprites.sprAlpha = new Sprite("alpha");
		sprites.sprNPCEco = new Sprite[] { new Sprite("king0"), new Sprite("king1") };

		Assert.Equal("king1", sprites.GetNPCSpriteByNPCName("npc_king", 1).name);
		Assert.Equal("king0", sprites.GetNPCSpriteByNPCIdx(11).name);
		Assert.Same(sprites.sprAlpha, sprites.GetNPCSpriteByNPCName("nobody"));
		// An unknown name and an unknown index both fall back to sprAlpha.
		Assert.Same(sprites.sprAlpha, sprites.GetNPCSpriteByNPCIdx(99));
	}
}
