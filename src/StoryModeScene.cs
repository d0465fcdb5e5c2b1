using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;

#if (UNITY_EDITOR) 
using UnityEditor;
#endif

public partial class StoryModeScene : MonoBehaviour {
    public const int MAX_CHAR_SPRITE = 4;
    const int MAX_STAGE = 27;
    const float MIN_SWIPE_DISTANCE = 30f;

    public ObjectSprites objSprites;
    public CharacterSprites charSprites;
    public StorySprites storySprites;
    public EF efManager;
    public Sprite sprGroundOff;
    public Sprite sprStone;
    public GameObject mapPanel;
    public Image characterImage;
    public Image questClearImage;
    public Image questClearPopUpImage;
    public GameObject questCompleteBGPanel;
    public GameObject questCompleteStarBGImagePanel;
    public GameObject[] questListPanel;
    public CanvasGroup infiniteMoveContinueButtonCG;
    public GameOverScript gameOverPanel;
    public Text txtGoldBoxCurrentHave;
    public Text txtStageMoves;
    public Text txtCurrentQuestMoves;
    public Text txtStageBestMoves;

    // The stage being played and the images made for it.
    public StoryModeGameInfo gameInfo;
    Image[,] mapTileImages;
    Image[,] objImages;
    Image[] monsterAImages, monsterALowerMaskImageParent, monsterALowerMaskImage, monsterALowerMaskBGImage;
    Image[] monsterBImages, monsterBLowerMaskImageParent, monsterBLowerMaskImage, monsterBLowerMaskBGImage;
    Image[] monsterCImages, monsterCLowerMaskImageParent, monsterCLowerMaskImage, monsterCLowerMaskBGImage;
    Image[] monsterCInfiniteImage;
    bool[] isMonsterCMoving;
    bool[] isMonsterCMovingOnEmpty;
    int[] monsterCInfiniteLoopCount;

    Sprite[] sprQuestItem = new Sprite[MAX_CHAR_SPRITE];
    int smoothnessValue = 4;
    int langCode;
    Dictionary<string, object> dict = new Dictionary<string, object>();
    int stageMoves;
    int currentQuestMoves;
    bool isMoving;
    bool isHeroDead;
    bool bStopDetectGesture;
    bool bStopInfiniteMove;
    bool bTouchStarted;
    Vector3 touchStartPos;
    DIRECTION nextMove = DIRECTION.Undefined;
    bool isProcessingMonsterC;
    bool bDoFrameAnimation = true;
    bool bDoQuestClearAnimation;
    int monsterAnimationIdx;
    int monsterCAnimationIdx;
    int questClearAnimationIdx;
    float timePassedForFrameAnimation;
    float timePassedForQuestClearAnimation;
    float timePassedForQuestCompleteAnimation;
    int questCompleteAnimationStep;
    int questCompleteMoveCount;
    bool bJustRevivedBefore;
    bool bKilledMyMonsterAtThisStage;
    bool bHairBandPRAnimationPlayedAtThisStage;
    bool bModesUnlockedJustBefore;

    void Start() {
        langCode = localString.langCode;
        txtGoldBoxCurrentHave.text = util.GetGold().ToString();

        // The first stage without a best-moves record; stage 1 once every stage has one.
        int lStage = 0;
        while(lStage < MAX_STAGE && SecuredPlayerPrefs.GetInt("BestMovesC" + (lStage / 10 + 1).ToString("D2") + "L" + (lStage % 10 + 1).ToString("D2"), 0) > 0) {
            lStage++;
        }
        if(lStage == MAX_STAGE) {
            lStage = 0;
        }
        LoadStage(lStage / 10 + 1, lStage % 10 + 1);
    }

    void Update() {
        if(bDoFrameAnimation) {
            timePassedForFrameAnimation += Time.deltaTime;
            if(timePassedForFrameAnimation >= 0.2f) {
                timePassedForFrameAnimation = 0f;
                monsterAnimationIdx = (monsterAnimationIdx + 1) % MAX_CHAR_SPRITE;
                monsterCAnimationIdx = (monsterCAnimationIdx + 1) % MAX_CHAR_SPRITE;
                for(int ex = 0; ex < monsterAImages.Length; ex++) {
                    if(gameInfo.monsterAStatus[ex] == StoryModeGameInfo.MONSTERSTATUS.Living) {
                        monsterAImages[ex].sprite = objSprites.sprMonsterA[monsterAnimationIdx];
                    }
                }
                for(int ex = 0; ex < monsterBImages.Length; ex++) {
                    if(gameInfo.monsterBStatus[ex] == StoryModeGameInfo.MONSTERSTATUS.Living) {
                        monsterBImages[ex].sprite = objSprites.sprMonsterB[monsterAnimationIdx];
                    }
                }
                for(int ex = 0; ex < monsterCImages.Length; ex++) {
                    if(gameInfo.monsterCStatus[ex] == StoryModeGameInfo.MONSTERSTATUS.Living && !isMonsterCMovingOnEmpty[ex]) {
                        monsterCImages[ex].sprite = objSprites.sprMonsterC[monsterCAnimationIdx];
                    }
                }
                DrawHero();
            }
        }

        if(isMoving || bStopDetectGesture) {
            bTouchStarted = false;
            return;
        }

        if(Input.GetMouseButtonDown(0)) {
            touchStartPos = Input.mousePosition;
            bTouchStarted = true;
        }
        else if(bTouchStarted && Input.GetMouseButtonUp(0)) {
            bTouchStarted = false;
            Vector3 lSwipe = Input.mousePosition - touchStartPos;
            if(System.Math.Abs(lSwipe.x) >= MIN_SWIPE_DISTANCE || System.Math.Abs(lSwipe.y) >= MIN_SWIPE_DISTANCE) {
                if(System.Math.Abs(lSwipe.x) > System.Math.Abs(lSwipe.y)) {
                    nextMove = (lSwipe.x > 0 ? DIRECTION.Right : DIRECTION.Left);
                }
                else {
                    nextMove = (lSwipe.y > 0 ? DIRECTION.Up : DIRECTION.Down);
                }
                StartCoroutine(MoveHeroCR(nextMove));
                nextMove = DIRECTION.Undefined;
            }
        }
    }

    void LoadStage(int ch, int lv) {
        StopAllCoroutines();
        gameInfo = new StoryModeGameInfo(ch, lv);
        isMonsterCMoving = new bool[gameInfo.monsterCArrY.Count];
        isMonsterCMovingOnEmpty = new bool[gameInfo.monsterCArrY.Count];
        monsterCInfiniteLoopCount = new int[gameInfo.monsterCArrY.Count];
        isMoving = false;
        isHeroDead = false;
        isProcessingMonsterC = false;
        bDoFrameAnimation = true;
        bDoQuestClearAnimation = false;
        infiniteMoveContinueButtonCG.alpha = 0f;
        infiniteMoveContinueButtonCG.blocksRaycasts = false;

        SetStageMoves(0);
        SetCurrentQuestMoves(0);
        SetStageBestMoves(SecuredPlayerPrefs.GetInt("BestMovesC" + ch.ToString("D2") + "L" + lv.ToString("D2"), 0));

        // Unity keeps no Image[,] in a scene, so the stage's images are made here.
        for(int i = mapPanel.transform.childCount - 1; i >= 0; i--) {
            Destroy(mapPanel.transform.GetChild(i).gameObject);
        }
        mapTileImages = new Image[gameInfo.mapBottomIdx + 1, gameInfo.mapRightIdx + 1];
        objImages = new Image[gameInfo.mapBottomIdx + 1, gameInfo.mapRightIdx + 1];
        for(int i = gameInfo.mapTopIdx; i <= gameInfo.mapBottomIdx; i++) {
            for(int j = gameInfo.mapLeftIdx; j <= gameInfo.mapRightIdx; j++) {
                mapTileImages[i, j] = NewMapImage("Tile" + i + "_" + j, mapPanel.transform);
                mapTileImages[i, j].transform.localPosition = GetPositionByGameMapIndex(i, j);
                objImages[i, j] = NewMapImage("Object" + i + "_" + j, mapPanel.transform);
                objImages[i, j].transform.localPosition = GetPositionByGameMapIndex(i, j);
            }
        }
        NewMonsterImages("MonsterA", gameInfo.monsterAArrY.Count, out monsterAImages, out monsterALowerMaskImageParent, out monsterALowerMaskImage, out monsterALowerMaskBGImage);
        NewMonsterImages("MonsterB", gameInfo.monsterBArrY.Count, out monsterBImages, out monsterBLowerMaskImageParent, out monsterBLowerMaskImage, out monsterBLowerMaskBGImage);
        NewMonsterImages("MonsterC", gameInfo.monsterCArrY.Count, out monsterCImages, out monsterCLowerMaskImageParent, out monsterCLowerMaskImage, out monsterCLowerMaskBGImage);
        monsterCInfiniteImage = new Image[gameInfo.monsterCArrY.Count];
        for(int ex = 0; ex < monsterCInfiniteImage.Length; ex++) {
            monsterCInfiniteImage[ex] = NewMapImage("MonsterCInfinite" + ex, mapPanel.transform);
        }

        DrawGameMap(true);
    }

    Image NewMapImage(string name, Transform parent) {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent, false);
        obj.AddComponent<CanvasGroup>();
        obj.AddComponent<FadeIn>();
        Image img = obj.AddComponent<Image>();
        img.sprite = objSprites.sprAlpha;
        return img;
    }

    void NewMonsterImages(string name, int count, out Image[] images, out Image[] lowerMaskParents, out Image[] lowerMasks, out Image[] lowerMaskBGs) {
        images = new Image[count];
        lowerMaskParents = new Image[count];
        lowerMasks = new Image[count];
        lowerMaskBGs = new Image[count];
        for(int ex = 0; ex < count; ex++) {
            lowerMaskParents[ex] = NewMapImage(name + "LowerMask" + ex, mapPanel.transform);
            lowerMaskBGs[ex] = NewMapImage(name + "LowerMaskBG" + ex, lowerMaskParents[ex].transform);
            lowerMasks[ex] = NewMapImage(name + "LowerMaskStone" + ex, lowerMaskParents[ex].transform);
            images[ex] = NewMapImage(name + ex, mapPanel.transform);
        }
    }

    void DrawGameMap(bool bDoFadeInAnimation) {
        for(int k = 0; k < MAX_CHAR_SPRITE; k++) {
            sprQuestItem[k] = storySprites.GetQuestItemSprite(gameInfo.phase, k);
        }

        for(int i = gameInfo.mapTopIdx; i <= gameInfo.mapBottomIdx; i++) {
            for(int j = gameInfo.mapLeftIdx; j <= gameInfo.mapRightIdx; j++) {
                DrawSpriteAtPosition(gameInfo.mapInfo[i, j], i, j, bDoFadeInAnimation);
            }
        }
        // Monsters come after every cell: each one looks at the cell below it for a stone.
        for(int i = gameInfo.mapTopIdx; i <= gameInfo.mapBottomIdx; i++) {
            for(int j = gameInfo.mapLeftIdx; j <= gameInfo.mapRightIdx; j++) {
                DrawMonsters(gameInfo.mapInfo[i, j], i, j, bDoFadeInAnimation);
            }
        }

        gameInfo.charPos = gameInfo.startPos;
        characterImage.transform.localPosition = GetPositionByGameMapIndex(gameInfo.charPos.Y, gameInfo.charPos.X);
        DrawHero();

        if(gameInfo.phase == 1) {
            for(int k = 0; k < questListPanel.Length; k++) {
                questListPanel[k].SetActive(k < gameInfo.clearLevelPhaseNumber);
                if(k < gameInfo.clearLevelPhaseNumber) {
                    questListPanel[k].GetComponent<Image>().sprite = storySprites.GetQuestItemSprite(k + 1, 0);
                }
            }
        }

        SetStopDetectGesture(false);
    }

    // The hero wears the hairband whenever it has been bought.
    void DrawHero() {
        Sprite[] lSprHero = (SecuredPlayerPrefs.GetInt("BetaHairBandPurchased", 0) == 1 ? charSprites.sprHeroHB : charSprites.sprHero);
        characterImage.sprite = lSprHero[monsterAnimationIdx];
    }

    public void OnShopPopUpBuyHairBandSuccess() {
        DrawHero();
    }

    Vector3 GetPositionByGameMapIndex(int y, int x) {
        return new Vector3(x * 54f, -y * 54f, 0f);
    }

    void GetNextCell(ref int y, ref int x, DIRECTION dir) {
        switch(dir) {
            case DIRECTION.Up:
                y--;
                break;
            case DIRECTION.Down:
                y++;
                break;
            case DIRECTION.Left:
                x--;
                break;
            case DIRECTION.Right:
                x++;
                break;
        }

        // The map wraps at its edges.
        y = (y < gameInfo.mapTopIdx ? gameInfo.mapBottomIdx : (y > gameInfo.mapBottomIdx ? gameInfo.mapTopIdx : y));
        x = (x < gameInfo.mapLeftIdx ? gameInfo.mapRightIdx : (x > gameInfo.mapRightIdx ? gameInfo.mapLeftIdx : x));
    }

    bool IsStoneInCurrentPhase(string checkPos) {
        return checkPos.Equals("B") || (checkPos.Length > 1 && checkPos.Substring(0, 1).Equals("B") && int.Parse(checkPos.Substring(1)) <= gameInfo.phase);
    }

    // Finds the cell before the first stone in that direction; false when the line has no stone.
    bool GetStopPosition(int y, int x, DIRECTION dir, out int targetY, out int targetX) {
        targetY = y;
        targetX = x;
        while(true) {
            int lNextY = targetY;
            int lNextX = targetX;
            GetNextCell(ref lNextY, ref lNextX, dir);
            if(IsStoneInCurrentPhase(gameInfo.mapInfo[lNextY, lNextX])) {
                return true;
            }
            if(lNextY == y && lNextX == x) {
                return false;
            }
            targetY = lNextY;
            targetX = lNextX;
        }
    }

    /// <summary>
    /// Slides the hero cell by cell. A swipe into a stone counts nothing. A line with no stone is an
    /// infinite move: the hero comes round to its origin, unless the continue button stops it first.
    /// </summary>
    IEnumerator MoveHeroCR(DIRECTION dir) {
        int lOriginY = gameInfo.charPos.Y;
        int lOriginX = gameInfo.charPos.X;
        int lTargetY, lTargetX;
        bool bInfiniteMove = !GetStopPosition(lOriginY, lOriginX, dir, out lTargetY, out lTargetX);
        if(!bInfiniteMove && lTargetY == lOriginY && lTargetX == lOriginX) {
            yield break;
        }

        isMoving = true;
        SetCurrentQuestMoves(GetCurrentQuestMoves() + 1);

        for(int ex = 0; ex < gameInfo.monsterCArrY.Count; ex++) {
            if(gameInfo.monsterCStatus[ex] == StoryModeGameInfo.MONSTERSTATUS.Living) {
                int lMonY = (int)gameInfo.monsterCArrY[ex];
                int lMonX = (int)gameInfo.monsterCArrX[ex];
                int lMonTargetY, lMonTargetX;
                bool bMonInfiniteMove = !GetStopPosition(lMonY, lMonX, dir, out lMonTargetY, out lMonTargetX);
                StartCoroutine(MoveMonsterToNewPosition(ex, lMonX, lMonY, lMonX, lMonY, lMonTargetX, lMonTargetY, dir, bMonInfiniteMove));
            }
        }

        if(bInfiniteMove) {
            bStopInfiniteMove = false;
            infiniteMoveContinueButtonCG.alpha = 1f;
            infiniteMoveContinueButtonCG.blocksRaycasts = true;
        }

        int lY = lOriginY;
        int lX = lOriginX;
        while(true) {
            yield return new WaitForSeconds(0.1f);
            if(bInfiniteMove && bStopInfiniteMove) {
                break;
            }

            GetNextCell(ref lY, ref lX, dir);
            gameInfo.charPos = new System.Drawing.Point(lX, lY);
            characterImage.transform.localPosition = GetPositionByGameMapIndex(lY, lX);

            for(int ex = 0; ex < gameInfo.questItemArrY.Count; ex++) {
                if((int)gameInfo.questItemArrY[ex] == lY && (int)gameInfo.questItemArrX[ex] == lX && gameInfo.mapInfo[lY, lX].Equals("P" + gameInfo.phase)) {
                    gameInfo.questItemCollectedStatus[ex] = 1;
                    objImages[lY, lX].sprite = objSprites.sprAlpha;
                }
            }

            if(IsLivingMonsterAt(gameInfo.monsterAArrY, gameInfo.monsterAArrX, gameInfo.monsterAStatus, lY, lX)) {
                ProcessMonsterHitsHero(dir, GameOverScript.CAUSEOFDEATH.MonsterA);
            }
            else if(IsLivingMonsterAt(gameInfo.monsterBArrY, gameInfo.monsterBArrX, gameInfo.monsterBStatus, lY, lX)) {
                ProcessMonsterHitsHero(dir, GameOverScript.CAUSEOFDEATH.MonsterB);
            }

            if(isHeroDead || (bInfiniteMove ? (lY == lOriginY && lX == lOriginX) : (lY == lTargetY && lX == lTargetX))) {
                break;
            }
        }

        infiniteMoveContinueButtonCG.alpha = 0f;
        infiniteMoveContinueButtonCG.blocksRaycasts = false;

        while(isProcessingMonsterC || System.Array.IndexOf(isMonsterCMoving, true) >= 0) {
            yield return null;
        }

        isMoving = false;

        bool bPhaseCleared = !isHeroDead;
        for(int ex = 0; ex < gameInfo.questItemArrY.Count; ex++) {
            if(gameInfo.mapInfo[(int)gameInfo.questItemArrY[ex], (int)gameInfo.questItemArrX[ex]].Equals("P" + gameInfo.phase) && (int)gameInfo.questItemCollectedStatus[ex] == 0) {
                bPhaseCleared = false;
            }
        }
        if(bPhaseCleared) {
            DoPhaseClearAnimationAndIncreasePhaseNumber();
        }
    }

    bool IsLivingMonsterAt(ArrayList arrY, ArrayList arrX, List<StoryModeGameInfo.MONSTERSTATUS> status, int y, int x) {
        for(int ex = 0; ex < arrY.Count; ex++) {
            if(status[ex] == StoryModeGameInfo.MONSTERSTATUS.Living && (int)arrY[ex] == y && (int)arrX[ex] == x) {
                return true;
            }
        }
        return false;
    }

    public void OnInfiniteMoveContinueButton() {
        bStopInfiniteMove = true;
    }

    IEnumerator DoMonsterCStopAnimation(int monIdx, DIRECTION dir) {
        // The monster bumps 4 units on into the stone, then settles back.
        Vector3 lPos = monsterCImages[monIdx].transform.localPosition;
        monsterCImages[monIdx].transform.localPosition = lPos + new Vector3((dir == DIRECTION.Left ? -4f : (dir == DIRECTION.Right ? 4f : 0f)), (dir == DIRECTION.Down ? -4f : (dir == DIRECTION.Up ? 4f : 0f)), 0f);
        yield return new WaitForSeconds(0.05f);
        monsterCImages[monIdx].transform.localPosition = lPos;

        ProcessStoppedOrInfiniteMovedMonsterC(dir, monIdx);
    }

    void ProcessMonsterHitsHero(DIRECTION dir, GameOverScript.CAUSEOFDEATH cause) {
        isHeroDead = true;
        SetStopDetectGesture(true);
        gameOverPanel.ShowGameOver(cause);
    }

    void RestartCurrentStage() {
        LoadStage(gameInfo.chapter, gameInfo.level);
    }

    void GoToNextLevel() {
        // The current stage's number is also the next stage's index: after 1-10 comes 2-1.
        int lNextStage = (gameInfo.chapter - 1) * 10 + gameInfo.level;
        if(lNextStage >= MAX_STAGE) {
            SceneManager.LoadScene("Main");
            return;
        }
        LoadStage(lNextStage / 10 + 1, lNextStage % 10 + 1);
    }

    public void OnStageClearButton() {
        questClearPopUpImage.transform.localPosition = new Vector3(1280f, 152f, 0f);
        HideQuestClearBGPanel();
        IncreasePhaseAndCheckLevelClear();
    }

    void ShowQuestClearBGPanel() {
        questCompleteBGPanel.SetActive(true);
    }

    void HideQuestClearBGPanel() {
        questCompleteBGPanel.SetActive(false);
        questCompleteBGPanel.transform.FindChild("StageClearStarPanel").GetComponent<CanvasGroup>().alpha = 0f;
        questCompleteBGPanel.transform.FindChild("StageClearStarPanel").GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    void SetStopDetectGesture(bool bStop) {
        bStopDetectGesture = bStop;
    }

    int GetStageMoves() {
        return stageMoves;
    }

    void SetStageMoves(int moves) {
        stageMoves = moves;
        txtStageMoves.text = moves.ToString();
    }

    int GetCurrentQuestMoves() {
        return currentQuestMoves;
    }

    void SetCurrentQuestMoves(int moves) {
        currentQuestMoves = moves;
        txtCurrentQuestMoves.text = moves.ToString();
    }

    void SetStageBestMoves(int moves) {
        txtStageBestMoves.text = moves.ToString();
    }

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
                if(gameInfo.monsterAStatus[ex] == StoryModeGameInfo.MONSTERSTATUS.Living) {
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
                if(gameInfo.monsterBStatus[ex] == StoryModeGameInfo.MONSTERSTATUS.Living) {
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
                if(gameInfo.monsterCStatus[ex] == StoryModeGameInfo.MONSTERSTATUS.Living) {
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
