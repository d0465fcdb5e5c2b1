/*
 * Drives the game from text commands and reports what it shows. The constructor registers the
 * scene builders and loads "Main". Run parses one command and hands it to Swipe, Tap or Wait, each
 * of which advances the engine in fixed 1/60-second frames. Screen then reports the story map
 * (built by Map and Put), the visible texts, the tappable buttons, the listed pop-ups and any
 * Debug lines added since the previous Screen call. Visible is the shared filter for what counts
 * as shown or tappable, and logShown is the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part and no more: registers the scenes, loads "Main", runs frames and turns the
/// player's commands (swipe up|down|left|right, tap NAME, wait SECONDS) into input.
/// </summary>
public class Host
{
	public const float FRAME_TIME = 1f / 60f;
	/// <summary>
	/// Only objects with these names are listed under "shown:", and only while they pass Visible.
	/// </summary>
	static readonly string[] popUpNames = { "GameOverPopUp", "PurchaseFailPopUp", "ReviewPopUpPanel", "DialogPanel", "StageClearStarPanel", "StarImage1", "StarImage2", "StarImage3" };
	/// <summary>
	/// Count of Debug.lines already reported; Screen prints from this index on and then moves it to
	/// the end.
	/// </summary>
	int logShown;

	public Host()
	{
		GameScenes.Register();
		Application.platform = RuntimePlatform.Android;
		// Taken before the scene loads, so lines logged while "Main" is built and started appear
		// in the first Screen.
		logShown = UnityEngine.Debug.lines.Count;
		SceneManager.LoadScene("Main");
		Engine.Frame(FRAME_TIME);
		Engine.Frame(FRAME_TIME);
	}

	public void Run(string command)
	{
		// Splits at the first space only, so "tap Some Name" keeps "Some Name" whole as words[1].
		string[] words = command.Trim().Split(' ', 2);
		switch (words[0])
		{
			case "swipe":
				Swipe(words[1]);
				break;
			case "tap":
				if (!Tap(words[1]))
				{
					UnityEngine.Debug.Log("Nothing to tap named " + words[1]);
				}
				break;
			case "wait":
				// Parses with the invariant culture, so "0.5" reads the same under any locale.
				Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			default:
				UnityEngine.Debug.Log("Commands: swipe up|down|left|right, tap NAME, wait SECONDS");
				break;
		}
	}

	public void Swipe(string direction)
	{
		// Any word other than up, down or left swipes right; the end point lies 100 units from the
		// origin, so "left" ends at (-100, 0).
		Vector3 lEnd = direction == "up" ? new Vector3(0f, 100f) : direction == "down" ? new Vector3(0f, -100f) : direction == "left" ? new Vector3(-100f, 0f) : new Vector3(100f, 0f);
		// Presses at the origin on one frame and releases at the end point on the next, so the
		// game sees the drag across two frames.
		Input.mousePosition = new Vector3(0f, 0f);
		Input.mouseButtonDown = true;
		Engine.Frame(FRAME_TIME);
		Input.mousePosition = lEnd;
		Input.mouseButtonUp = true;
		Engine.Frame(FRAME_TIME);
	}

	/// <summary>Taps a button that is shown and not blocked by a CanvasGroup, then runs a frame.</summary>
	public bool Tap(string name)
	{
		// Takes the first object that has the name, passes Visible with tap rules and carries a
		// Button; an object with the name but no Button is skipped rather than chosen.
		Button button = Engine.Objects.Where(o => o.name == name && Visible(o, true)).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
		if (button != null)
		{
			// Invokes the listeners directly rather than simulating a pointer, then runs a frame
			// so their effects are in place before Screen.
			button.onClick.Invoke();
			Engine.Frame(FRAME_TIME);
		}
		return button != null;
	}

	public void Wait(float seconds)
	{
		// Steps in floats of 1/60: a value of zero or less runs no frame, any positive value runs
		// at least one, and 0.5 runs about 30.
		for (float t = 0f; t < seconds; t += FRAME_TIME)
		{
			Engine.Frame(FRAME_TIME);
		}
	}

	static bool Visible(GameObject obj, bool bForTap = false)
	{
		// Walks from the object up through every parent; a single CanvasGroup with alpha at or
		// below 0 anywhere on that path hides it, and for taps so does one that does not block
		// raycasts.
		for (Transform t = obj.transform; t != null; t = t.parent)
		{
			CanvasGroup cg = t.GetComponent<CanvasGroup>();
			if (cg != null && (cg.alpha <= 0f || (bForTap && !cg.blocksRaycasts)))
			{
				return false;
			}
		}
		return obj.activeInHierarchy;
	}

	/// <summary>The story map as rows of cells: H hero, A/B/C monsters, P quest item, # stone, e empty, . ground.</summary>
	public static string[] Map()
	{
		StoryModeScene scene = Engine.FindObjectOfType<StoryModeScene>();
		if (scene == null || scene.gameInfo == null)
		{
			return new string[0];
		}
		// Rows run down the screen and columns across, sized from the map's bottom and right
		// indices.
		char[,] cells = new char[scene.gameInfo.mapBottomIdx + 1, scene.gameInfo.mapRightIdx + 1];
		ObjectSprites sprites = scene.objSprites;
		List<Transform> shown = new List<Transform>();
		for (int i = 0; i < scene.mapPanel.transform.childCount; i++)
		{
			shown.Add(scene.mapPanel.transform.GetChild(i));
		}
		// Map objects are written first, then monsters, then the hero, so later writes win where
		// two share a cell.
		foreach (Transform t in shown.Where(t => t.gameObject.name.StartsWith("Object")))
		{
			Sprite s = t.GetComponent<Image>().sprite;
			Put(cells, t.localPosition, s == scene.sprStone ? '#' : s == sprites.sprEmpty ? 'e' : s == sprites.sprAlpha ? '.' : 'P');
		}
		// Matches names of exactly nine characters that start with "Monster", such as "MonsterA3",
		// whose sprite is not sprAlpha; name[7] is the kind letter that follows "Monster".
		foreach (Transform t in shown.Where(t => t.gameObject.name.Length == 9 && t.gameObject.name.StartsWith("Monster") && t.GetComponent<Image>().sprite != sprites.sprAlpha))
		{
			Put(cells, t.localPosition, t.gameObject.name[7]);
		}
		Put(cells, scene.characterImage.transform.localPosition, 'H');
		string[] rows = new string[cells.GetLength(0)];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = string.Join(" ", Enumerable.Range(0, cells.GetLength(1)).Select(j => cells[i, j]));
		}
		return rows;
	}

	static void Put(char[,] cells, Vector3 position, char c)
	{
		// Cells are 54 units apart and y grows upwards, so (108, -162) lands in row 3, column 2;
		// positions outside the grid are dropped.
		int i = (int)Math.Round(-position.y / 54f);
		int j = (int)Math.Round(position.x / 54f);
		if (i >= 0 && j >= 0 && i < cells.GetLength(0) && j < cells.GetLength(1))
		{
			cells[i, j] = c;
		}
	}

	/// <summary>What the screen shows, and what the stand-ins logged since the last look.</summary>
	public string Screen()
	{
		StringBuilder sb = new StringBuilder();
		StoryModeScene scene = Engine.FindObjectOfType<StoryModeScene>();
		if (scene != null && scene.gameInfo != null)
		{
			// For example "stage 1-3, quest 1 of 2": the current phase against the number of quest
			// phases.
			sb.AppendLine("stage " + scene.gameInfo.chapter + "-" + scene.gameInfo.level + ", quest " + scene.gameInfo.phase + " of " + scene.gameInfo.clearLevelPhaseNumber);
			foreach (string row in Map())
			{
				sb.AppendLine("  " + row);
			}
		}
		// Uses Visible without tap rules, so alpha decides here; buttons are filtered again with
		// tap rules so that only tappable ones are listed.
		List<GameObject> shown = Engine.Objects.Where(o => Visible(o)).ToList();
		sb.AppendLine("texts: " + string.Join(" | ", shown.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text != "").Select(t => t.name + ": " + t.text)));
		sb.AppendLine("buttons: " + string.Join(", ", shown.Where(o => o.GetComponent<Button>() != null && Visible(o, true)).Select(o => o.name)));
		sb.AppendLine("shown: " + string.Join(", ", shown.Where(o => popUpNames.Contains(o.name)).Select(o => o.name)));
		foreach (string line in UnityEngine.Debug.lines.Skip(logShown))
		{
			sb.AppendLine("log: " + line);
		}
		// Moves the mark to the end so the next Screen prints only newer lines.
		logShown = UnityEngine.Debug.lines.Count;
		return sb.ToString();
	}
}
