/*
 * Holds inspector-assigned sprite arrays for the hero and NPCs and returns one frame from them,
 * chosen either by a string key or by an integer index. Both lookups cover the same fourteen
 * entries in the same order, so the key at position n in the name switch and index n give the same
 * array. Any key or index not listed returns the single sprAlpha sprite instead.
 */
using UnityEngine;

public class CharacterSprites : MonoBehaviour
{
    /// <summary>
    /// Fallback sprite returned for every unknown name or index.
    /// </summary>
    public Sprite sprAlpha;
    public Sprite[] sprHero;
    public Sprite[] sprHeroHB;
    public Sprite[] sprNPCApple;
    public Sprite[] sprNPCDemon;
    public Sprite[] sprNPCKnight;
    public Sprite[] sprNPCMaster;
    public Sprite[] sprNPCPriest;
    public Sprite[] sprNPCPrincess;
    public Sprite[] sprNPCGoblin;
    public Sprite[] sprNPCGirl;
    public Sprite[] sprNPCGirlDead;
    public Sprite[] sprNPCGobler;
    public Sprite[] sprNPCAppleNo;
    public Sprite[] sprNPCMasterNo;
    public Sprite[] sprNPCEco;
    public Sprite[] sprNPCCreature;

    bool bInitialized;
    /// <summary>
    /// Becomes true in Awake, so other scripts can check that this component has woken before
    /// calling the lookups.
    /// </summary>
    public bool Initialized { get { return bInitialized; } set { bInitialized = value; } }
    void Awake()
    {
        bInitialized = true;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, and some keys differ from their array names:
    /// "npc_king" returns sprNPCEco and "shop_goblin02" returns sprNPCGobler. sprIdx must be a
    /// valid index into the chosen array, or the array access throws.
    /// </summary>
    public Sprite GetNPCSpriteByNPCName(string npcName, int sprIdx = 0)
    {
        switch (npcName)
        {
            default:
                return sprAlpha;
            case "npc_priest":
                return sprNPCPriest[sprIdx];
            case "npc_apple":
                return sprNPCApple[sprIdx];
            case "npc_girl":
                return sprNPCGirl[sprIdx];
            case "npc_knight":
                return sprNPCKnight[sprIdx];
            case "npc_girl_dead":
                return sprNPCGirlDead[sprIdx];
            case "npc_master":
                return sprNPCMaster[sprIdx];
            case "mon_b_goblin01":
                return sprNPCGoblin[sprIdx];
            case "npc_demon":
                return sprNPCDemon[sprIdx];
            case "hero01":
                return sprHero[sprIdx];
            case "npc_princess":
                return sprNPCPrincess[sprIdx];
            case "shop_goblin02":
                return sprNPCGobler[sprIdx];
            case "npc_king":
                return sprNPCEco[sprIdx];
            case "npc_creature":
                return sprNPCCreature[sprIdx];
            case "npc_master_no":
                return sprNPCMasterNo[sprIdx];
        }
    }

    /// <summary>
    /// Index order follows the name switch, for example 11 returns sprNPCEco like "npc_king", and 8
    /// returns sprHero like "hero01". Negative values or values above 13 return sprAlpha.
    /// </summary>
    public Sprite GetNPCSpriteByNPCIdx(int npcIdx, int sprIdx = 0)
    {
        // sprHeroHB and sprNPCAppleNo are not reachable from either lookup.
        switch (npcIdx)
        {
            default:
                return sprAlpha;
            case 0:
                return sprNPCPriest[sprIdx];
            case 1:
                return sprNPCApple[sprIdx];
            case 2:
                return sprNPCGirl[sprIdx];
            case 3:
                return sprNPCKnight[sprIdx];
            case 4:
                return sprNPCGirlDead[sprIdx];
            case 5:
                return sprNPCMaster[sprIdx];
            case 6:
                return sprNPCGoblin[sprIdx];
            case 7:
                return sprNPCDemon[sprIdx];
            case 8:
                return sprHero[sprIdx];
            case 9:
                return sprNPCPrincess[sprIdx];
            case 10:
                return sprNPCGobler[sprIdx];
            case 11:
                return sprNPCEco[sprIdx];
            case 12:
                return sprNPCCreature[sprIdx];
            case 13:
                return sprNPCMasterNo[sprIdx];
        }
    }
}
