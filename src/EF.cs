using UnityEngine;

/// <summary>The effect manager: plays the named effect. Its art and sound are not part of this code.</summary>
public class EF : MonoBehaviour
{
	public enum Effect { QuestComplete, MonsterCUnited, GetTrophy };

	public void PlayEffect(Effect effect)
	{
		Debug.Log("Effect " + effect);
	}
}
