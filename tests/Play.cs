using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

// The engine and the stand-ins are process-wide, as in Unity: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, on a fresh device and service.</summary>
static class Play
{
	public static Host Fresh(Action setUp = null)
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Analytics.events.Clear();
		UnityEngine.Debug.lines.Clear();
		Social.localUser.authenticated = false;
		Social.refuseSignIn = false;
		Social.achievements.Clear();
		Social.scores.Clear();
		Application.systemLanguage = SystemLanguage.English;
		setUp?.Invoke();
		return new Host();
	}

	/// <summary>Opens story mode on stage ch-lv: every stage before it has a best-moves record.</summary>
	public static Host Story(int ch, int lv, Action setUp = null)
	{
		Host host = Fresh(() =>
		{
			for (int i = 0; i < (ch - 1) * 10 + lv - 1; i++)
			{
				PlayerPrefs.SetInt("BestMovesC" + (i / 10 + 1).ToString("D2") + "L" + (i % 10 + 1).ToString("D2"), 9);
			}
			setUp?.Invoke();
		});
		host.Tap("StoryButton");
		host.Wait(0.5f);
		return host;
	}

	public static void Swipes(Host host, params string[] directions)
	{
		foreach (string direction in directions)
		{
			host.Swipe(direction);
			host.Wait(5f);
		}
	}

	public static StoryModeScene Scene { get { return Engine.FindObjectOfType<StoryModeScene>(); } }

	public static GameObject Shown(string name)
	{
		return Engine.Objects.FirstOrDefault(o => o.name == name);
	}

	public static string Text(string name)
	{
		return Shown(name).GetComponent<Text>().text;
	}

	/// <summary>Taps a buy button and leaves the store's answer for the next frame.</summary>
	public static void Buy(string button)
	{
		Shown(button).GetComponent<Button>().onClick.Invoke();
	}

	public static int Logged(string line)
	{
		return UnityEngine.Debug.lines.Count(l => l == line);
	}
}
