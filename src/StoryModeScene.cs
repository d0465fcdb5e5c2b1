using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

#if (UNITY_EDITOR) 
using UnityEditor;
#endif

public partial class StoryModeScene : MonoBehaviour {
    void DrawSpriteAtPosition(string checkPos, int i, int j, bool bDoFadeInAnimation = true) {
        string desiredName = (gameInfo.phase).ToString();

        if(gameInfo.phase == 1) {
            mapTileImages[i, j].sprite = sprGroundOff;

            objImages[i, j].sprite = objSprites.sprAlpha;

            if(checkPos.Equals("P" + desiredName)) {
                int questItemIdx = -1;
                for(int ex = 0; ex < gameInfo.questItemArrY.Count; ex++) {
                    if((int)gameInfo.questItemArrY[ex] == i && (int)gameInfo.questItemArrX[ex] == j) {
                        questItemIdx = ex;
                        break;
                    }
                }

                if(questItemIdx != -1) {
                    if((int)gameInfo.questItemCollectedStatus[questItemIdx] == 0) {
                        if(bDoFadeInAnimation) {
                            objImages[i, j].GetComponent<FadeIn>().RunFadeInScript();
                        }
                        
                        if(gameInfo.phaseCount.Count == gameInfo.phase && (int)gameInfo.phaseCount[checkPos] == 1) {
                            sprQuestItem[0] = charSprites.GetNPCSpriteByNPCName(GetLastQuestItemSpriteName(gameInfo.chapter, gameInfo.level), 0);
                            sprQuestItem[1] = charSprites.GetNPCSpriteByNPCName(GetLastQuestItemSpriteName(gameInfo.chapter, gameInfo.level), 1);
                            sprQuestItem[2] = sprQuestItem[0];
                            sprQuestItem[3] = sprQuestItem[1];

                            if(sprQuestItem[0] == charSprites.sprAlpha) {
                                sprQuestItem[0] = storySprites.GetQuestItemSprite(gameInfo.phase, 0);
                                sprQuestItem[1] = storySprites.GetQuestItemSprite(gameInfo.phase, 1);
                                sprQuestItem[2] = storySprites.GetQuestItemSprite(gameInfo.phase, 2);
                                sprQuestItem[3] = storySprites.GetQuestItemSprite(gameInfo.phase, 3);
                            }
                            
                            objImages[i, j].sprite = sprQuestItem[0];

                            if(gameInfo.chapter == 1 && gameInfo.level == 1) {
                                objImages[i, j].transform.localEulerAngles = new Vector3(0, 180, 0);
                            }
                            else {
                                objImages[i, j].transform.localEulerAngles = new Vector3(0, 0, 0);
                            }
                        }
                        else {
                            objImages[i, j].sprite = sprQuestItem[0];
                        }
                    }
                }
            }
            else if(checkPos.Equals("B")) {
                if(bDoFadeInAnimation) {
                    objImages[i, j].GetComponent<FadeIn>().RunFadeInScript();
                }

                objImages[i, j].sprite = sprStone;
            }
            else if(checkPos.Equals("e")) {
                if(bDoFadeInAnimation) {
                    objImages[i, j].GetComponent<FadeIn>().RunFadeInScript();
                }

                objImages[i, j].sprite = objSprites.sprEmpty;
            }
            else if(checkPos.Equals(".") || checkPos.Substring(0, 1).Equals("M") || checkPos.Substring(0, 1).Equals("V")) {
                objImages[i, j].sprite = objSprites.sprAlpha;
            }
            else if(checkPos.Equals("S")) {
                objImages[i, j].sprite = objSprites.sprAlpha;
            }
        } else {
            mapTileImages[i, j].sprite = sprGroundOff;
            if(checkPos.Equals("P" + desiredName)) {
                int questItemIdx = -1;
                for(int ex = 0; ex < gameInfo.questItemArrY.Count; ex++) {
                    if((int)gameInfo.questItemArrY[ex] == i && (int)gameInfo.questItemArrX[ex] == j) {
                        questItemIdx = ex;
                        break;
                    }
                }

                if(questItemIdx != -1) {
                    if(questItemIdx != -1 && (int)gameInfo.questItemCollectedStatus[questItemIdx] == 0) {
                        if(bDoFadeInAnimation) {
                            objImages[i, j].GetComponent<FadeIn>().RunFadeInScript();
                        }

                        if(gameInfo.phaseCount.Count == gameInfo.phase && (int)gameInfo.phaseCount[checkPos] == 1) {
                            sprQuestItem[0] = charSprites.GetNPCSpriteByNPCName(GetLastQuestItemSpriteName(gameInfo.chapter, gameInfo.level), 0);
                            sprQuestItem[1] = charSprites.GetNPCSpriteByNPCName(GetLastQuestItemSpriteName(gameInfo.chapter, gameInfo.level), 1);
                            sprQuestItem[2] = sprQuestItem[0];
                            sprQuestItem[3] = sprQuestItem[1];

                            if(sprQuestItem[0] == charSprites.sprAlpha) {
                                sprQuestItem[0] = storySprites.GetQuestItemSprite(gameInfo.phase, 0);
                                sprQuestItem[1] = storySprites.GetQuestItemSprite(gameInfo.phase, 1);
                                sprQuestItem[2] = storySprites.GetQuestItemSprite(gameInfo.phase, 2);
                                sprQuestItem[3] = storySprites.GetQuestItemSprite(gameInfo.phase, 3);
                            }

                            objImages[i, j].sprite = sprQuestItem[0];

                            if(objImages[i, j].sprite.name.Substring(0, 1).Equals("p")) {
                                objImages[i, j].GetComponent<FadeIn>().RunFadeInScript();
                            }
                        }
                        else {
                            objImages[i, j].sprite = sprQuestItem[0];
                        }
                    }
                }
            }
            else if(checkPos.Equals("B" + desiredName)) {
                if(bDoFadeInAnimation) {
                    objImages[i, j].GetComponent<FadeIn>().RunFadeInScript();
                }

                objImages[i, j].sprite = sprStone;
            }
            else if(checkPos.Equals("e")) {
                objImages[i, j].sprite = objSprites.sprEmpty;
            }
            else if(checkPos.Equals(".") || checkPos.Substring(0, 1).Equals("M") || checkPos.Substring(0, 1).Equals("V")) {
                objImages[i, j].sprite = objSprites.sprAlpha;
            }
            else if(checkPos.Length > 1) {
                if(int.Parse(checkPos.Substring(1, 1)) > gameInfo.phase) {
                    objImages[i, j].sprite = objSprites.sprAlpha;
                }
            }
            else if(checkPos.Equals("S")) {
                objImages[i, j].sprite = objSprites.sprAlpha;
            }
        }
    }

    void DrawMonsters(string checkPos, int i, int j, bool bDoFadeInAnimation = true) {
        for(int ex = 0; ex < gameInfo.monsterAArrY.Count; ex++) {
            if(i == (int)gameInfo.monsterAArrY[ex] && j == (int)gameInfo.monsterAArrX[ex]) {
                if((int)gameInfo.monsterAStatus[ex] == 0) {
                    monsterAImages[ex].sprite = objSprites.sprMonsterA[monsterAnimationIdx];
                    monsterAImages[ex].transform.localPosition = GetPositionByGameMapIndex((int)gameInfo.monsterAArrY[ex], (int)gameInfo.monsterAArrX[ex]);

                    monsterALowerMaskBGImage[ex].sprite = sprGroundOff;
                    if((int)gameInfo.monsterAArrY[ex] < gameInfo.mapBottomIdx && objImages[(int)gameInfo.monsterAArrY[ex] + 1, (int)gameInfo.monsterAArrX[ex]].sprite == sprStone) {
                        monsterALowerMaskImageParent[ex].sprite = objSprites.sprWhiteMask;
                        monsterALowerMaskImage[ex].sprite = sprStone;

                    }
                    else {
                        monsterALowerMaskImageParent[ex].sprite = objSprites.sprAlpha;
                        monsterALowerMaskImage[ex].sprite = objSprites.sprAlpha;
                    }

                    monsterALowerMaskImageParent[ex].transform.localPosition = GetPositionByGameMapIndex((int)gameInfo.monsterAArrY[ex] + 1, (int)gameInfo.monsterAArrX[ex]);
                    monsterALowerMaskImageParent[ex].transform.localPosition += new Vector3(0, 26, 0);

                    if(bDoFadeInAnimation) {
                        monsterAImages[ex].GetComponent<FadeIn>().RunFadeInScript();
                        monsterALowerMaskImage[ex].GetComponent<FadeIn>().RunFadeInScript();
                    }
                }
                else {
                    monsterAImages[ex].sprite = objSprites.sprAlpha;
                }
            }
        }

        for(int ex = 0; ex < gameInfo.monsterBArrY.Count; ex++) {
            if(i == (int)gameInfo.monsterBArrY[ex] && j == (int)gameInfo.monsterBArrX[ex]) {
                if((int)gameInfo.monsterBStatus[ex] == 0) {
                    monsterBImages[ex].sprite = objSprites.sprMonsterB[monsterAnimationIdx];
                    monsterBImages[ex].transform.localPosition = GetPositionByGameMapIndex((int)gameInfo.monsterBArrY[ex], (int)gameInfo.monsterBArrX[ex]);

                    monsterBLowerMaskBGImage[ex].sprite = sprGroundOff;
                    if((int)gameInfo.monsterBArrY[ex] < gameInfo.mapBottomIdx && objImages[(int)gameInfo.monsterBArrY[ex] + 1, (int)gameInfo.monsterBArrX[ex]].sprite == sprStone) {
                        monsterBLowerMaskImageParent[ex].sprite = objSprites.sprWhiteMask;
                        monsterBLowerMaskImage[ex].sprite = sprStone;
                    }
                    else {
                        monsterBLowerMaskImageParent[ex].sprite = objSprites.sprAlpha;
                        monsterBLowerMaskImage[ex].sprite = objSprites.sprAlpha;
                    }

                    monsterBLowerMaskImageParent[ex].transform.localPosition = GetPositionByGameMapIndex((int)gameInfo.monsterBArrY[ex] + 1, (int)gameInfo.monsterBArrX[ex]);
                    monsterBLowerMaskImageParent[ex].transform.localPosition += new Vector3(0, 26, 0);

                    if(bDoFadeInAnimation) {
                        monsterBImages[ex].GetComponent<FadeIn>().RunFadeInScript();
                        monsterBLowerMaskImage[ex].GetComponent<FadeIn>().RunFadeInScript();
                    }
                }
                else {
                    monsterBImages[ex].sprite = objSprites.sprAlpha;
                }
            }
        }

        for(int ex = 0; ex < gameInfo.monsterCArrY.Count; ex++) {
            if(i == (int)gameInfo.monsterCArrY[ex] && j == (int)gameInfo.monsterCArrX[ex]) {
                if((int)gameInfo.monsterCStatus[ex] == 0) {
                    monsterCImages[ex].sprite = objSprites.sprMonsterC[monsterCAnimationIdx];
                    monsterCImages[ex].transform.localPosition = GetPositionByGameMapIndex((int)gameInfo.monsterCArrY[ex], (int)gameInfo.monsterCArrX[ex]);

                    monsterCLowerMaskBGImage[ex].sprite = sprGroundOff;
                    if((int)gameInfo.monsterCArrY[ex] < gameInfo.mapBottomIdx && objImages[(int)gameInfo.monsterCArrY[ex] + 1, (int)gameInfo.monsterCArrX[ex]].sprite == sprStone) {
                        monsterCLowerMaskImageParent[ex].sprite = objSprites.sprWhiteMask;
                        monsterCLowerMaskImage[ex].sprite = sprStone;
                    }
                    else {
                        monsterCLowerMaskImageParent[ex].sprite = objSprites.sprAlpha;
                        monsterCLowerMaskImage[ex].sprite = objSprites.sprAlpha;
                    }

                    monsterCLowerMaskImageParent[ex].transform.localPosition = GetPositionByGameMapIndex((int)gameInfo.monsterCArrY[ex] + 1, (int)gameInfo.monsterCArrX[ex]);
                    monsterCLowerMaskImageParent[ex].transform.localPosition += new Vector3(0, 26, 0);

                    if(bDoFadeInAnimation) {
                        monsterCImages[ex].GetComponent<FadeIn>().RunFadeInScript();
                        monsterCLowerMaskImage[ex].GetComponent<FadeIn>().RunFadeInScript();
                    }
                }
                else {
                    monsterCImages[ex].sprite = objSprites.sprAlpha;
                }
            }
        }
    }
}
