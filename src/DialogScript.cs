using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The closing dialog of a stage, on "DialogManager" in the prefab "Prefabs/DialogPanel": the
/// stage's speaker, then the hero, with portraits through CharacterSprites. A tap shows the next
/// line; after the last one it sends "OnDialogClosed" to "GameSceneManager".
/// </summary>
public class DialogScript : MonoBehaviour
{
	static readonly string[] stageSpeakers = { "npc_priest", "npc_priest", "npc_apple", "npc_girl", "npc_knight", "npc_girl_dead", "npc_master", "npc_king", "npc_knight", "npc_demon", "npc_master", "npc_creature", "npc_master", "npc_king", "shop_goblin02", "npc_master", "npc_creature", "npc_demon", "npc_master", "npc_king", "npc_master", "npc_princess", "npc_knight", "npc_master", "npc_princess", "npc_demon", "npc_princess" };

	public CharacterSprites charSprites;
	public Image imgPortrait;
	public Text txtDialog;

	List<string> speakers = new List<string>();
	List<string> lines = new List<string>();
	int dialogStep;

	public bool Initialized { get { return charSprites.Initialized; } }
	public int DialogStep { get { return dialogStep; } set { dialogStep = value; } }

	public void LoadDialogString(int ch, int lv)
	{
		int lStage = (ch - 1) * 10 + lv;
		string lKey = "STORY_DIALOG_" + lStage.ToString("D2");
		speakers = new List<string> { stageSpeakers[lStage - 1], "hero01" };
		lines = new List<string> { localString.GetLocalizedStringInStoryMode(lKey + "_1"), localString.GetLocalizedStringInStoryMode(lKey + "_2") };
	}

	public void ShowStoryDialog()
	{
		imgPortrait.sprite = charSprites.GetNPCSpriteByNPCName(speakers[dialogStep], 0);
		txtDialog.text = lines[dialogStep];
	}

	public void OnDialogTap()
	{
		dialogStep++;
		if (dialogStep < lines.Count)
		{
			ShowStoryDialog();
		}
		else
		{
			GameObject.Find("GameSceneManager").SendMessage("OnDialogClosed");
		}
	}
}
