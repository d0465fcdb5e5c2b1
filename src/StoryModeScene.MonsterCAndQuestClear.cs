/*
 * Moves each C-type monster one map cell per coroutine, merges monsters that stop on the same
 * cell, and runs the quest-clear and stage-clear sequence that follows. MoveMonsterToNewPosition
 * starts a fresh copy of itself for every cell until the monster reaches its target or returns to
 * its origin twice, then hands off to ProcessStoppedOrInfiniteMovedMonsterCCR, which runs one call
 * at a time through the isProcessingMonsterC flag. DoPhaseClearAnimationAndIncreasePhaseNumber
 * scores the stage and starts QuestClearAnimationCR, whose last step calls
 * IncreasePhaseAndCheckLevelClear to redraw the map for the next phase or open the story dialog.
 * Closing that dialog, and the optional review pop-up, leads to GoToNextLevel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.Analytics;

public partial class StoryModeScene : MonoBehaviour
{
	/// <summary>
	/// Undefined is used as the "no queued move" value, as when nextMove is cleared at phase clear.
	/// </summary>
	private enum DIRECTION { Up, Down, Left, Right, Undefined };

	/// <summary>
	/// Advances monster monIdx by exactly one cell in dir, then starts a new instance of itself for
	/// the next cell, so one call is one step and the chain ends only on a stop or a double loop.
	/// originPos stays fixed across the chain for loop detection, and curPos is passed forward.
	/// With isInfiniteMove set, the target check is skipped and only the origin check ends the
	/// chain.
	/// </summary>
	IEnumerator MoveMonsterToNewPosition(int monIdx, int originPosX, int originPosY, int curPosX, int curPosY, int targetPosX, int targetPosY, DIRECTION dir, bool isInfiniteMove = false)
	{
		isMonsterCMoving[monIdx] = true;

		// Pre-step pause. For smoothnessValue 5 this is 0.1 / 4 / 5 = 0.005 s; for 1 (or less) it
		// is 0.1 / smoothnessValue.
		float delay = (smoothnessValue > 1 ? 0.1f / (smoothnessValue - 1) / smoothnessValue : 0.1f / smoothnessValue);
		yield return new WaitForSeconds(delay);

		// The arrival check runs at the start of the call after the last step, so a monster that
		// reaches its target stops one pause later.
		if (!isInfiniteMove && curPosY == targetPosY && curPosX == targetPosX)
		{
			StartCoroutine(DoMonsterCStopAnimation(monIdx, dir));
		}
		else
		{
			// Captured before curPos changes, so the sliding animation starts from the old cell.
			Vector3 currentPosV3 = GetPositionByGameMapIndex(curPosY, curPosX);

			switch (dir)
			{
				case DIRECTION.Up:
					curPosY--;
					break;
				case DIRECTION.Down:
					curPosY++;
					break;
				case DIRECTION.Left:
					curPosX--;
					// Left and Right also flip the sprite by turning it 180° around Y; Up and Down
					// keep the last facing.
					monsterCImages[monIdx].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
					break;
				case DIRECTION.Right:
					curPosX++;
					monsterCImages[monIdx].transform.localEulerAngles = new Vector3(0f, 180f, 0f);
					break;
				default:
					break;
			}

			// Wraps around the map edges. Moving Up from mapTopIdx gives mapTopIdx - 1, which
			// becomes mapBottomIdx. Each axis is wrapped in both directions.
			curPosY = (curPosY < gameInfo.mapTopIdx ? gameInfo.mapBottomIdx : curPosY);
			curPosY = (curPosY > gameInfo.mapBottomIdx ? gameInfo.mapTopIdx : curPosY);
			curPosX = (curPosX < gameInfo.mapLeftIdx ? gameInfo.mapRightIdx : curPosX);
			curPosX = (curPosX > gameInfo.mapRightIdx ? gameInfo.mapLeftIdx : curPosX);

			// The logical position is committed before the animation, so other code that reads
			// monsterCArrY/X during the slide already sees the new cell.
			gameInfo.monsterCArrY[monIdx] = curPosY;
			gameInfo.monsterCArrX[monIdx] = curPosX;

			// On a cell marked "e" the monster is drawn with the transparent sprite, so it is
			// hidden while it passes there.
			if (gameInfo.mapInfo[curPosY, curPosX].Equals("e"))
			{
				isMonsterCMovingOnEmpty[monIdx] = true;
			}
			else
			{
				isMonsterCMovingOnEmpty[monIdx] = false;
			}

			if (isMonsterCMovingOnEmpty[monIdx])
			{
				monsterCImages[monIdx].sprite = objSprites.sprAlpha;
			}
			else
			{
				monsterCImages[monIdx].sprite = objSprites.sprMonsterC[monsterCAnimationIdx];
			}

			Vector3 targetPosV3 = GetPositionByGameMapIndex(curPosY, curPosX);

			// Slides the image in smoothnessValue - 1 sub-steps of 54 / smoothnessValue units
			// each, measured from the old cell. For smoothnessValue 5 that is 4 frames at 10.8,
			// 21.6, 32.4 and 43.2 units, each followed by a 0.02 s wait, and then a snap to the
			// real cell. On a wrapped step the slide still heads off the edge before the snap
			// moves it to the opposite side.
			int charSmoothMovingIdx = 0;

			while (charSmoothMovingIdx < (smoothnessValue - 1))
			{
				charSmoothMovingIdx++;

				switch (dir)
				{
					case DIRECTION.Up:
						targetPosV3.y = currentPosV3.y + (54f / smoothnessValue) * charSmoothMovingIdx;
						break;
					case DIRECTION.Down:
						targetPosV3.y = currentPosV3.y - (54f / smoothnessValue) * charSmoothMovingIdx;
						break;
					case DIRECTION.Left:
						targetPosV3.x = currentPosV3.x - (54f / smoothnessValue) * charSmoothMovingIdx;
						break;
					case DIRECTION.Right:
						targetPosV3.x = currentPosV3.x + (54f / smoothnessValue) * charSmoothMovingIdx;
						break;
				}

				monsterCImages[monIdx].transform.localPosition = targetPosV3;
				// The infinite-loop marker follows the monster 45 units above it.
				monsterCInfiniteImage[monIdx].transform.localPosition = new Vector3(targetPosV3.x, targetPosV3.y + 45f);

				yield return new WaitForSeconds(0.1f / smoothnessValue);
			}

			targetPosV3 = GetPositionByGameMapIndex(curPosY, curPosX);

			monsterCImages[monIdx].transform.localPosition = targetPosV3;
			monsterCInfiniteImage[monIdx].transform.localPosition = new Vector3(targetPosV3.x, targetPosV3.y + 45f);

			// Looks at the cell directly below, which exists only when the monster is above the
			// bottom row. If that cell shows a stone, a mask carrying the stone sprite is placed
			// over it, 26 units above that cell's position. Otherwise, or on the bottom row, both
			// mask images are made transparent.
			if ((int)gameInfo.monsterCArrY[monIdx] < gameInfo.mapBottomIdx)
			{
				if (objImages[curPosY + 1, curPosX].sprite == sprStone)
				{
					monsterCLowerMaskImageParent[monIdx].sprite = objSprites.sprWhiteMask;
					monsterCLowerMaskImage[monIdx].sprite = sprStone;
				}
				else
				{
					monsterCLowerMaskImageParent[monIdx].sprite = objSprites.sprAlpha;
					monsterCLowerMaskImage[monIdx].sprite = objSprites.sprAlpha;
				}
			}
			else
			{
				monsterCLowerMaskImageParent[monIdx].sprite = objSprites.sprAlpha;
				monsterCLowerMaskImage[monIdx].sprite = objSprites.sprAlpha;
			}

			monsterCLowerMaskImageParent[monIdx].transform.localPosition = GetPositionByGameMapIndex(curPosY + 1, curPosX);
			monsterCLowerMaskImageParent[monIdx].transform.localPosition += new Vector3(0f, 26f, 0f);



			// Coming back to the origin counts one loop and shows the infinite icon. The second
			// return marks the monster WillBeDead and ends the chain. After the first return the
			// chain continues, including for a monster whose move was not infinite.
			if (curPosX == originPosX && curPosY == originPosY)
			{
				monsterCInfiniteLoopCount[monIdx]++;
				monsterCInfiniteImage[monIdx].sprite = objSprites.sprInfinite;

				if (monsterCInfiniteLoopCount[monIdx] >= 2)
				{
					gameInfo.monsterCStatus[monIdx] = StoryModeGameInfo.MONSTERSTATUS.WillBeDead;
					ProcessStoppedOrInfiniteMovedMonsterC(dir, monIdx);
				}
				else
				{
					StartCoroutine(MoveMonsterToNewPosition(monIdx, originPosX, originPosY, curPosX, curPosY, targetPosX, targetPosY, dir, isInfiniteMove));
				}
			}
			else
			{
				StartCoroutine(MoveMonsterToNewPosition(monIdx, originPosX, originPosY, curPosX, curPosY, targetPosX, targetPosY, dir, isInfiniteMove));
			}
		}
	}

	/// <summary>
	/// Wrapper so the caller does not need to start the coroutine itself.
	/// </summary>
	private void ProcessStoppedOrInfiniteMovedMonsterC(DIRECTION dir, int monIdx)
	{
		StartCoroutine(ProcessStoppedOrInfiniteMovedMonsterCCR(dir, monIdx));
	}

	/// <summary>
	/// Ends a monster's move. A monster flagged WillBeDead is removed. Otherwise all living,
	/// non-moving monsters that share a cell are merged, and the hero is hit if the caller is still
	/// alive on the hero's cell.
	/// </summary>
	private IEnumerator ProcessStoppedOrInfiniteMovedMonsterCCR(DIRECTION dir, int monIdx)
	{
		// Polls every frame until no other call holds isProcessingMonsterC, so merge passes never
		// overlap. bDoFrameAnimation is paused for the duration of the pass.
		while (isProcessingMonsterC)
		{
			yield return new WaitForSeconds(0f);
		}

		isProcessingMonsterC = true;

		bDoFrameAnimation = false;
		ArrayList monsterYX = new ArrayList();
		ArrayList monsterYXIdx = new ArrayList();

		if (gameInfo.monsterCStatus[monIdx] == StoryModeGameInfo.MONSTERSTATUS.WillBeDead)
		{
			gameInfo.monsterCStatus[monIdx] = StoryModeGameInfo.MONSTERSTATUS.Dead;
			monsterCImages[monIdx].sprite = objSprites.sprAlpha;
			monsterCInfiniteImage[monIdx].sprite = objSprites.sprAlpha;
			isMonsterCMoving[monIdx] = false;
		}
		else
		{
			// Cleared before the merge pass, so the calling monster, now stopped, can merge there.
			isMonsterCMoving[monIdx] = false;

			// Walks the monsters in index order, keeping the first one found on each cell.
			// Monsters still moving or not Living are ignored, so a monster mid-slide never
			// merges.
			for (int monArrIdx = 0; monArrIdx < gameInfo.monsterCArrY.Count; monArrIdx++)
			{
				if (gameInfo.monsterCStatus[monArrIdx] != StoryModeGameInfo.MONSTERSTATUS.Living)
				{
					continue;
				}

				if (isMonsterCMoving[monArrIdx])
				{
					continue;
				}

				int yPos = (int)gameInfo.monsterCArrY[monArrIdx];
				int xPos = (int)gameInfo.monsterCArrX[monArrIdx];
				// The cell key is Y then X, each as two digits; y 3, x 12 gives "0312".
				// monsterYXIdx holds, at the same position, the index of the monster kept on that
				// cell.
				string cellYX = yPos.ToString("D2") + xPos.ToString("D2");

				if (monsterYX.Contains(cellYX))
				{
					int cellYXIdx = monsterYX.IndexOf(cellYX);
					// A later monster on an occupied cell dies and is hidden. The kept monster
					// grows to the larger of the two scales times 1.2, capped at 1.7. For example,
					// scales 1.0 and 1.2 give 1.44, and 1.5 would give 1.8, which is capped to
					// 1.7.
					gameInfo.monsterCStatus[monArrIdx] = StoryModeGameInfo.MONSTERSTATUS.Dead;
					monsterCImages[monArrIdx].sprite = objSprites.sprAlpha;

					efManager.PlayEffect(EF.Effect.MonsterCUnited);


					float scaleValue = ((monsterCImages[monArrIdx].transform.localScale.x > monsterCImages[((int)monsterYXIdx[cellYXIdx])].transform.localScale.x) ? monsterCImages[monArrIdx].transform.localScale.x : monsterCImages[((int)monsterYXIdx[cellYXIdx])].transform.localScale.x);
					scaleValue *= 1.2f;
					if (scaleValue > 1.7f) scaleValue = 1.7f;
					monsterCImages[((int)monsterYXIdx[cellYXIdx])].transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
				}
				else
				{
					monsterYX.Add(cellYX);
					monsterYXIdx.Add(monArrIdx);
				}
			}

			// The calling monster may itself have been merged away, when a lower-index monster
			// shares its cell, so its hero hit is checked only while it is still Living.
			if (gameInfo.monsterCStatus[monIdx] == StoryModeGameInfo.MONSTERSTATUS.Living && gameInfo.charPos.Y == (int)gameInfo.monsterCArrY[monIdx] && gameInfo.charPos.X == (int)gameInfo.monsterCArrX[monIdx])
			{
				ProcessMonsterHitsHero(dir, GameOverScript.CAUSEOFDEATH.MonsterC);
			}
		}

		bDoFrameAnimation = true;
		isProcessingMonsterC = false;
	}

	/// <summary>
	/// Shows star starNum after delay. The third star also schedules the trophy effect 0.8 s later,
	/// through Invoke by method name.
	/// </summary>
	private IEnumerator SetActiveStageClearStarCR(int starNum, int maxStarCount, float delay)
	{
		yield return new WaitForSeconds(delay);
		questCompleteStarBGImagePanel.transform.FindChild("StarImage" + starNum.ToString()).gameObject.SetActive(true);
		if (starNum == 3)
		{
			Invoke("PlayGetTrophyEffectWithDelay", 0.8f);
		}

		if (starNum == maxStarCount)
		{
			yield return new WaitForSeconds(0.5f);
		}
	}

	void PlayGetTrophyEffectWithDelay()
	{
		efManager.PlayEffect(EF.Effect.GetTrophy);
	}

	/// <summary>
	/// Runs when a quest (phase) is finished. It adds this quest's moves to the stage total, and on
	/// the level's final phase it also records best moves, star rating, bonus gold, achievements
	/// and analytics. It then blocks input and starts the quest-clear animation.
	/// </summary>
	void DoPhaseClearAnimationAndIncreasePhaseNumber()
	{
		bJustRevivedBefore = false;
		SetStageMoves(GetStageMoves() + GetCurrentQuestMoves());
		SetCurrentQuestMoves(0);

		efManager.PlayEffect(EF.Effect.QuestComplete);

		if (gameInfo.phase == gameInfo.clearLevelPhaseNumber) //Clear Level
		{
			bKilledMyMonsterAtThisStage = false;
            bHairBandPRAnimationPlayedAtThisStage = false;

            //Handling Best Moves Count
            int currentBestMove = SecuredPlayerPrefs.GetInt("BestMovesC" + gameInfo.chapter.ToString("D2") + "L" + gameInfo.level.ToString("D2"), 0);
            if (currentBestMove == 0 || GetStageMoves() < currentBestMove)
			{
				SecuredPlayerPrefs.SetInt("BestMovesC" + gameInfo.chapter.ToString("D2") + "L" + gameInfo.level.ToString("D2"), GetStageMoves());
				SecuredPlayerPrefs.Save();
				SetStageBestMoves(GetStageMoves());
			}
			//End Handling Best Moves Count

			int stageNumberForMinMovesInfo = (gameInfo.chapter - 1) * 10 + gameInfo.level - 1;
			// Each threshold parses the integer part before the first "." of the minMovesInfo
			// entry and subtracts an offset that depends on the stage index, so every entry must
			// contain a ".".
			int star2MinMoves = int.Parse(gameInfo.minMovesInfo[stageNumberForMinMovesInfo, 0].Substring(0, gameInfo.minMovesInfo[stageNumberForMinMovesInfo, 0].IndexOf("."))) - (7837 - stageNumberForMinMovesInfo - 1);
			int star3MinMoves = int.Parse(gameInfo.minMovesInfo[stageNumberForMinMovesInfo, 1].Substring(0, gameInfo.minMovesInfo[stageNumberForMinMovesInfo, 1].IndexOf("."))) - (7837 - stageNumberForMinMovesInfo - 1);

			//Handling star rating for this stage
			int bonusGot = SecuredPlayerPrefs.GetInt("Stage" + ((stageNumberForMinMovesInfo + 1).ToString()) + "BonusGot", 0);
			// A negative stored rating is treated as 3 stars, so no bonus gold is paid for that
			// stage.
			if (bonusGot < 0)
			{
				bonusGot = 3;
			}

			int bonusGoldAmount = 0;
			int currentGetBonusGot = 0;

			// langCode 2 puts the count before the label, and 1 and 3 put it after, with 3 using a
			// smaller font. Any other code leaves the text unchanged.
			if (langCode == 2)
			{
				questCompleteStarBGImagePanel.transform.FindChild("StageTotalMovesValue").GetComponent<Text>().fontSize = 30;
				questCompleteStarBGImagePanel.transform.FindChild("StageTotalMovesValue").GetComponent<Text>().text = GetStageMoves().ToString() + " " + localString.GetLocalizedStringInStoryMode("STORY_CURRENT_MOVES_FOR_STAR_PANEL");
			}
			else if (langCode == 1)
			{
				questCompleteStarBGImagePanel.transform.FindChild("StageTotalMovesValue").GetComponent<Text>().fontSize = 30;
				questCompleteStarBGImagePanel.transform.FindChild("StageTotalMovesValue").GetComponent<Text>().text = localString.GetLocalizedStringInStoryMode("STORY_CURRENT_MOVES_FOR_STAR_PANEL") + " " + GetStageMoves().ToString();
			}
			else if (langCode == 3)
			{
				questCompleteStarBGImagePanel.transform.FindChild("StageTotalMovesValue").GetComponent<Text>().fontSize = 24;
				questCompleteStarBGImagePanel.transform.FindChild("StageTotalMovesValue").GetComponent<Text>().text = localString.GetLocalizedStringInStoryMode("STORY_CURRENT_MOVES_FOR_STAR_PANEL") + " " + GetStageMoves().ToString();
			}

			questCompleteStarBGImagePanel.transform.FindChild("StarImage1").gameObject.SetActive(false);
			questCompleteStarBGImagePanel.transform.FindChild("StarImage2").gameObject.SetActive(false);
			questCompleteStarBGImagePanel.transform.FindChild("StarImage3").gameObject.SetActive(false);

			// Three stars need moves at or below star3MinMoves, and two stars need moves strictly
			// below star2MinMoves. That is why Star2Value shows star2MinMoves - 1 as the largest
			// count that still earns two stars.
			if (GetStageMoves() <= star3MinMoves)
			{
				currentGetBonusGot = 3;
				questCompleteStarBGImagePanel.transform.FindChild("Star2Value").GetComponent<Text>().text = (star2MinMoves - 1).ToString();
				questCompleteStarBGImagePanel.transform.FindChild("Star3Value").GetComponent<Text>().text = star3MinMoves.ToString();

				StartCoroutine(SetActiveStageClearStarCR(1, 3, 2.5f));
				StartCoroutine(SetActiveStageClearStarCR(2, 3, 2.75f));
				StartCoroutine(SetActiveStageClearStarCR(3, 3, 3.0f)); //Plus a scond bonus animation action
			}
			else if (GetStageMoves() < star2MinMoves)
			{
				currentGetBonusGot = 2;
				questCompleteStarBGImagePanel.transform.FindChild("Star2Value").GetComponent<Text>().text = (star2MinMoves - 1).ToString();
				questCompleteStarBGImagePanel.transform.FindChild("Star3Value").GetComponent<Text>().text = star3MinMoves.ToString();

				StartCoroutine(SetActiveStageClearStarCR(1, 2, 2.5f));
				StartCoroutine(SetActiveStageClearStarCR(2, 2, 2.75f));
			}
			else
			{
				currentGetBonusGot = 1;
				questCompleteStarBGImagePanel.transform.FindChild("Star2Value").GetComponent<Text>().text = (star2MinMoves - 1).ToString();
				questCompleteStarBGImagePanel.transform.FindChild("Star3Value").GetComponent<Text>().text = star3MinMoves.ToString();

				StartCoroutine(SetActiveStageClearStarCR(1, 1, 2.5f));
			}

			// Gold is paid only for stars above the best rating already stored, 50 per star. Going
			// from 1 to 3 stars pays 100, and a repeat or a worse result pays nothing and leaves
			// the stored rating alone.
			bonusGoldAmount = (currentGetBonusGot - bonusGot) * 50;
			if (bonusGoldAmount > 0)
			{
				SecuredPlayerPrefs.SetInt("Stage" + (stageNumberForMinMovesInfo + 1).ToString() + "BonusGot", currentGetBonusGot);
				util.SetGold(util.GetGold() + bonusGoldAmount);
				SecuredPlayerPrefs.Save();
				txtGoldBoxCurrentHave.text = util.GetGold().ToString();

				questCompleteStarBGImagePanel.transform.FindChild("BonusPanel").GetComponent<CanvasGroup>().alpha = 1f;
				questCompleteStarBGImagePanel.transform.FindChild("BonusPanel").FindChild("BonusGoldValue").GetComponent<Text>().text = bonusGoldAmount.ToString();
			}
			else
			{
				questCompleteStarBGImagePanel.transform.FindChild("BonusPanel").GetComponent<CanvasGroup>().alpha = 0f;
			}
			//End Handling star rating for this stage

			//Unlock Achievements
			if (gameInfo.chapter == 1 && gameInfo.level == 2)
			{
				GSC.GameServiceClass.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_01", false);

				// The two modes are opened only once. bModesUnlockedJustBefore is raised only on
				// that first clear.
				if (SecuredPlayerPrefs.GetInt("InfiniteModeOpened", 0) == 0)
				{
					bModesUnlockedJustBefore = true;

					SecuredPlayerPrefs.SetInt("InfiniteModeOpened", 1);
					SecuredPlayerPrefs.SetInt("TimeAttackModeOpened", 1);
					SecuredPlayerPrefs.Save();
				}
			}
			//Alls levels for Achievements.
			int totalStar = 0;
			// Counts the stages rated exactly 3 stars. The three checks are independent, so
			// reaching 27 also unlocks the 18 and 9 achievements.
			for (int i = 0; i < MAX_STAGE; i++)
			{
				int tmpBonusGot = SecuredPlayerPrefs.GetInt("Stage" + ((i + 1).ToString()) + "BonusGot", 0);
				if (tmpBonusGot == 3)
				{
					totalStar++;
				}
			}
			if (totalStar >= 27)
			{
				GSC.GameServiceClass.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_02", false);
			}
			if (totalStar >= 18)
			{
				GSC.GameServiceClass.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_03", false);
			}
			if (totalStar >= 9)
			{
				GSC.GameServiceClass.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_04", false);
			}

			//UNITY ANALYTICS
			dict.Clear();
			dict["gold"] = util.GetGold();
			// The event name uses the one-based stage number padded to two digits, so index 12
			// gives "Stage13Cleared".
			Analytics.CustomEvent("Stage" + (stageNumberForMinMovesInfo + 1).ToString("D2") + "Cleared", dict);
		}

		//NEXT PHASE
		questListPanel[gameInfo.phase - 1].GetComponent<Image>().sprite = objSprites.sprQuestBoxComplete;

		// The resets below run before the animation's first tick, because QuestClearAnimationCR
		// yields before doing anything. Clearing nextMove stops a move queued before the clear
		// from firing afterward.
		isMoving = true; //For no control when doing phase clear animation
		SetStopDetectGesture(true);

		nextMove = DIRECTION.Undefined;

		bDoQuestClearAnimation = true;
		StartCoroutine(QuestClearAnimationCR());

		ShowQuestClearBGPanel();

		questCompleteAnimationStep = 0;
		timePassedForQuestCompleteAnimation = 0f;
		questCompleteMoveCount = 0;

		infiniteMoveContinueButtonCG.blocksRaycasts = false;
	}

	/// <summary>
	/// Two timers run per frame. Every 0.2 s the effect sprite above the hero shows its next frame,
	/// cycling through MAX_CHAR_SPRITE frames. The pop-up state machine ticks once its timer passes
	/// 0.02 s. During the slides that timer is reset only when a step ends, so after the first 0.02
	/// s the slide runs every frame.
	/// </summary>
	private IEnumerator QuestClearAnimationCR()
	{
		while (bDoQuestClearAnimation)
		{
			yield return new WaitForSeconds(0f);

			timePassedForQuestClearAnimation += Time.deltaTime;
			if (timePassedForQuestClearAnimation >= 0.2f)
			{
				timePassedForQuestClearAnimation = 0f;

				questClearImage.transform.localPosition = GetPositionByGameMapIndex(gameInfo.charPos.Y, gameInfo.charPos.X);
				// The effect is drawn 482 units above the hero's cell.
				questClearImage.transform.localPosition += new Vector3(0f, 482f, 0f);

				questClearImage.sprite = objSprites.sprQuestEffect[questClearAnimationIdx];

				questClearAnimationIdx++;

				if (questClearAnimationIdx >= MAX_CHAR_SPRITE)
				{
					questClearAnimationIdx = 0;
				}
			}

			timePassedForQuestCompleteAnimation += Time.deltaTime;
			if (timePassedForQuestCompleteAnimation >= 0.02f)
			{
				if (questCompleteAnimationStep == 0)
				{
					questClearPopUpImage.transform.localPosition = new Vector3(1280f, 152f, 0f);
					questCompleteAnimationStep += 1;
					timePassedForQuestCompleteAnimation = 0f;
					questCompleteMoveCount = 0;
				}
				else if (questCompleteAnimationStep == 1)//Move to stopping point(center)
				{
					questCompleteMoveCount++;

					float xPos = questClearPopUpImage.transform.localPosition.x;
					// Slides left at 2133 units per second, so covering 1280 units takes about 0.6
					// s. The position is clamped to 0 when it reaches the centre.
					xPos -= 2133f * Time.deltaTime;

					if (xPos <= 0f)
					{
						xPos = 0f;
						questClearPopUpImage.transform.localPosition = new Vector3(xPos, 152f, 0f);
						questCompleteAnimationStep += 1;
						timePassedForQuestCompleteAnimation = 0f;
						questCompleteMoveCount = 0;
					}

					questClearPopUpImage.transform.localPosition = new Vector3(xPos, 152f, 0f);
				}
				else if (questCompleteAnimationStep == 2)//Stopped. Standby at the point
				{
					// On the last phase, after 1 s at centre, the star panel is shown once,
					// guarded by questCompleteMoveCount. The machine stays in step 2, so this
					// coroutine keeps running until bDoQuestClearAnimation is cleared elsewhere.
					// Other phases move on to the exit slide after 1 s.
					if (gameInfo.phaseCount.Count == gameInfo.phase && timePassedForQuestCompleteAnimation > 1.0f && questCompleteMoveCount == 0)
					{
						questCompleteMoveCount++;
						if (gameInfo.phaseCount.Count == gameInfo.phase)
						{
							questCompleteBGPanel.transform.FindChild("StageClearStarPanel").GetComponent<CanvasGroup>().alpha = 1f;
							questCompleteBGPanel.transform.FindChild("StageClearStarPanel").GetComponent<CanvasGroup>().blocksRaycasts = true;
						}

						questCompleteStarBGImagePanel.GetComponent<CanvasFadeIn>().RunCanvasFadeInScript(0.5f);
						questCompleteBGPanel.transform.FindChild("StageClearStarPanel").FindChild("ButtonsPanel").GetComponent<CanvasFadeIn>().RunCanvasFadeInScript(1f);
					}

					if (gameInfo.phaseCount.Count != gameInfo.phase && timePassedForQuestCompleteAnimation > 1.0f)
					{
						questCompleteAnimationStep += 1;
						timePassedForQuestCompleteAnimation = 0f;
						questCompleteMoveCount = 0;
					}
				}
				else if (questCompleteAnimationStep == 3)//Leave the stopping point
				{
					questCompleteMoveCount++;

					float xPos = questClearPopUpImage.transform.localPosition.x;
					xPos -= 2133f * Time.deltaTime;
					questClearPopUpImage.transform.localPosition = new Vector3(xPos, 152f, 0f);

					if (xPos <= -1280f)
					{
						questCompleteAnimationStep += 1;
						timePassedForQuestCompleteAnimation = 0f;
						questCompleteMoveCount = 0;
					}
				}
				else if (questCompleteAnimationStep == 4)//finish QuestClear Animation
				{
					// Ends the loop and resets the pop-up to its start position before advancing
					// the phase.
					bDoQuestClearAnimation = false;

					questClearPopUpImage.transform.localPosition = new Vector3(1280f, 152f, 0f);
					HideQuestClearBGPanel();

					IncreasePhaseAndCheckLevelClear();
				}
			}
		}

		// Moves the effect image back to its parked spot once the loop has ended.
		questClearImage.transform.localPosition = new Vector3(-880f, 15f);

	}


	/// <summary>
	/// Restores input. On the final phase it opens the story dialog. Otherwise the hero's current
	/// cell becomes the next phase's start, the phase number rises, and the map is redrawn.
	/// </summary>
	private void IncreasePhaseAndCheckLevelClear()
	{
		bDoQuestClearAnimation = false;
		isMoving = false; //For no control when doing phase clear animation
		questClearImage.transform.localPosition = new Vector3(-880f, 15f);
		if (gameInfo.phase == gameInfo.clearLevelPhaseNumber) //Clear Level
		{
			StartCoroutine(CallDialog(gameInfo.chapter, gameInfo.level));
		}
		else //draw game map with increased phase number
		{
			gameInfo.startPos.Y = gameInfo.charPos.Y;
			gameInfo.startPos.X = gameInfo.charPos.X;
			gameInfo.SetPhase(gameInfo.phase + 1);

			//DrawGameMap content
			DrawGameMap(false);
		}
	}

	/// <summary>
	/// Waits one frame before attaching the dialog under the "Canvas" object. It then polls until
	/// DialogScript reports Initialized before loading the chapter and level text and showing it
	/// from step 0.
	/// </summary>
	IEnumerator CallDialog(int ch, int lv)
	{
		GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/DialogPanel").gameObject, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame();
		obj.transform.SetParent(GameObject.Find("Canvas").transform, false);
		// The fixed name is what lets OnDialogClosed find and destroy the panel.
		obj.name = "DialogPanel";

		DialogScript ds = obj.transform.FindChild("DialogManager").GetComponent<DialogScript>();

		while (!ds.Initialized)
		{
			yield return new WaitForSeconds(0f);
		}

		ds.LoadDialogString(ch, lv);
		ds.DialogStep = 0;
		ds.ShowStoryDialog();
	}

	public void OnDialogClosed()
	{
		Destroy(GameObject.Find("DialogPanel"));

		//Set do not show  review popup
		if (gameInfo.chapter == 1 && gameInfo.level == 5)
		{
			if (SecuredPlayerPrefs.GetInt("DoNotShowReviewPopUp", 0) == 0)
			{
				SetStopDetectGesture(true);
				StartCoroutine(CallReviewPopUpCR());
				return;
			}
		}


		GoToNextLevel();

		SetStageMoves(0);
		SetCurrentQuestMoves(0);
	}

	/// <summary>
	/// The default waitTime of 0 adds no pause beyond the one frame taken before parenting.
	/// </summary>
	private IEnumerator CallReviewPopUpCR(float waitTime = 0f)
	{
		GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/ReviewPopUpPanel").gameObject, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame();

		if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}

		obj.transform.SetParent(GameObject.Find("Canvas").transform, false);
		obj.name = "ReviewPopUpPanel";
	}

	public void OnReviewPopUpClosed()
	{

		// Gestures are re-enabled only when no active MenuPanel is present, so an open menu keeps
		// input blocked.
		GameObject menuPanel = GameObject.Find("MenuPanel");
		if (menuPanel == null)
		{
			SetStopDetectGesture(false);
		}
		else if (!menuPanel.gameObject.activeSelf)
		{
			SetStopDetectGesture(false);
		}

		GoToNextLevel();

		SetStageMoves(0);
		SetCurrentQuestMoves(0);
	}


	/// <summary>
	/// Returns frame idx of the named NPC sprite. An empty name gives the first quest item sprite,
	/// and any unknown name gives the transparent sprite.
	/// </summary>
	private Sprite GetSpriteBySpriteName(string sName, int idx = 0)
	{
		switch (sName)
		{
			case "npc_priest": // Priest
				return charSprites.sprNPCPriest[idx];
			case "npc_apple": //Apple man
				return charSprites.sprNPCApple[idx];
			case "npc_girl": //Girl
				return charSprites.sprNPCGirl[idx];
			case "npc_knight": // Knight
				return charSprites.sprNPCKnight[idx];
			case "npc_girl_dead": // Girl Dead
				return charSprites.sprNPCGirlDead[idx];
			case "npc_master": //Master
				return charSprites.sprNPCMaster[idx];
			case "npc_princess": //Princess
				return charSprites.sprNPCPrincess[idx];
			case "":
				return sprQuestItem[0];
			default:
				return objSprites.sprAlpha;
		}
	}

	private string GetLastQuestItemSpriteName(int ch, int lv)
	{
		string ret = "";
		// One-based stage number, so chapter 3 level 2 gives 22 and "npc_princess". Numbers
		// outside 1 to 27 return the initial empty value.
		int calcLevel = (ch - 1) * 10 + lv;

		switch (calcLevel)
		{
			case 1:
				ret = "npc_priest";
				break;
			case 2:
				ret = "npc_priest";
				break;
			case 3:
				ret = "npc_apple";
				break;
			case 4:
				ret = "npc_girl";
				break;
			case 5:
				ret = "npc_knight";
				break;
			case 6:
				ret = "npc_girl_dead";
				break;
			case 7:
				ret = "npc_master";
				break;
			case 8:
				ret = "";
				break;
			case 9:
				ret = "npc_knight";
				break;
			case 10:
				ret = "";
				break;
			case 11:
				ret = "npc_master";
				break;
			case 12:
				ret = "";
				break;
			case 13:
				ret = "npc_master";
				break;
			case 14:
				ret = "";
				break;
			case 15:
				ret = "";
				break;
			case 16:
				ret = "npc_master";
				break;
			case 17:
				ret = "";
				break;
			case 18:
				ret = "";
				break;
			case 19:
				ret = "npc_master";
				break;
			case 20:
				ret = "";
				break;
			case 21:
				ret = "npc_master";
				break;
			case 22:
				ret = "npc_princess";
				break;
			case 23:
				ret = "npc_knight";
				break;
			case 24:
				ret = "npc_master";
				break;
			case 25:
				ret = "npc_princess";
				break;
			case 26:
				ret = "";
				break;
			case 27:
				ret = "";
				break;
		}

		return ret;
	}
}
