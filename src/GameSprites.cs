using UnityEngine;

/// <summary>Sprites of the map objects, monsters and effects in story mode.</summary>
public class ObjectSprites : MonoBehaviour
{
	public Sprite sprAlpha;
	public Sprite sprEmpty;
	public Sprite sprWhiteMask;
	public Sprite sprInfinite;
	public Sprite sprQuestBoxComplete;
	public Sprite[] sprMonsterA;
	public Sprite[] sprMonsterB;
	public Sprite[] sprMonsterC;
	public Sprite[] sprQuestEffect;
}

/// <summary>The quest item of each phase, FRAME_COUNT frames a phase, phase 1 first.</summary>
public class StorySprites : MonoBehaviour
{
	public const int FRAME_COUNT = 4;
	public Sprite[] sprQuestItem;

	public Sprite GetQuestItemSprite(int phase, int frame)
	{
		return sprQuestItem[(phase - 1) * FRAME_COUNT + frame];
	}
}
