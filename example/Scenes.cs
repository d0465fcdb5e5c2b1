/*
 * Builds in code the objects that each scene and prefab needs, names them the way Host and the
 * game scripts look them up, and wires buttons to the handlers of their components. Host calls
 * Register before loading "Main". Register maps "Main", "StoryModeScene" and the two prefab paths
 * to the builders below, and sets store prices for three product IDs. Child, Label, Button and
 * WithCanvasGroup are the building blocks. FillSprites fills sprite holders by reflection and
 * gives all of them one shared sprAlpha.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What Unity's scene and prefab files hold, as code: the scenes "Main" and "StoryModeScene" and the
/// prefabs "Prefabs/DialogPanel" and "Prefabs/ReviewPopUpPanel", with blank placeholder sprites,
/// plus the prices the store would report.
/// </summary>
public static class GameScenes
{
	/// <summary>
	/// One instance shared by every holder that FillSprites fills, so sprAlpha taken from any
	/// holder is the same object and reference comparisons such as those in Host.Map hold across
	/// holders.
	/// </summary>
	static readonly Sprite sprAlpha = new Sprite("alpha");

	public static void Register()
	{
		SceneManager.Register("Main", BuildMain);
		SceneManager.Register("StoryModeScene", BuildStoryModeScene);
		Resources.Register("Prefabs/DialogPanel", BuildDialogPanel);
		Resources.Register("Prefabs/ReviewPopUpPanel", BuildReviewPopUpPanel);
		// Prices keyed by product ID, in US dollars; ShopManager shows them through IAPurchaser
		// once it reports that it is initialized.
		UnityPurchasing.SetPrice("gold01", "USD", 0.99m);
		UnityPurchasing.SetPrice("gold02", "USD", 3.99m);
		UnityPurchasing.SetPrice("hairband", "USD", 1.99m);
	}

	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject obj = new GameObject(name);
		// Passing false keeps the local position, rotation and scale as given instead of
		// preserving world placement; a null parent makes a root object.
		obj.transform.SetParent(parent == null ? null : parent.transform, false);
		// Set after parenting; an inactive object hides its whole subtree from Host.Visible, which
		// checks activeInHierarchy.
		obj.SetActive(active);
		return obj;
	}

	static Text Label(GameObject parent, string name, string text = "")
	{
		Text txt = Child(parent, name).AddComponent<Text>();
		txt.text = text;
		return txt;
	}

	static GameObject Button(GameObject parent, string name, Action onClick, bool active = true)
	{
		GameObject obj = Child(parent, name, active);
		// The lambda calls onClick at click time, so each click runs the handler that was passed
		// in here.
		obj.AddComponent<Button>().onClick.AddListener(() => onClick());
		return obj;
	}

	static T WithCanvasGroup<T>(GameObject obj, float alpha) where T : Component, new()
	{
		// The CanvasGroup goes on first with the given alpha; at 0, Host.Visible treats the object
		// and all its children as hidden until something raises the alpha.
		obj.AddComponent<CanvasGroup>().alpha = alpha;
		return obj.AddComponent<T>();
	}

	// Every Sprite field gets a blank sprite named after it, every Sprite[] field frames of its own.
	static T FillSprites<T>(T holder, int frames) where T : class
	{
		// Visits the public fields of T; fields that are neither Sprite nor Sprite[] are left
		// alone. For example, StorySprites with 12 frames gets sprQuestItem0 to sprQuestItem11.
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			// Tested before the type checks, so a field named sprAlpha gets the shared instance
			// rather than a new sprite.
			if (f.Name == "sprAlpha")
			{
				f.SetValue(holder, sprAlpha);
			}
			else if (f.FieldType == typeof(Sprite))
			{
				f.SetValue(holder, new Sprite(f.Name));
			}
			else if (f.FieldType == typeof(Sprite[]))
			{
				// With frames = 3 * StorySprites.FRAME_COUNT = 12, GetQuestItemSprite(3, 3) reads
				// index (3-1)*4+3 = 11, the last frame, so the quest items of phases 1 to 3 are
				// covered.
				Sprite[] lFrames = new Sprite[frames];
				for (int i = 0; i < frames; i++)
				{
					lFrames[i] = new Sprite(f.Name + i);
				}
				f.SetValue(holder, lFrames);
			}
		}
		return holder;
	}

	static void BuildMain()
	{
		GameObject canvas = Child(null, "Canvas");
		Main main = Child(null, "GameSceneManager").AddComponent<Main>();
		// These three buttons start inactive; Main.Start turns on either the sign-in button or the
		// other two.
		main.signInButton = Button(canvas, "SignInButton", main.OnSignInButton, false);
		main.achievementsButton = Button(canvas, "AchievementsButton", main.OnAchievementsButton, false);
		main.leaderboardsButton = Button(canvas, "LeaderboardsButton", main.OnLeaderboardsButton, false);
		Button(canvas, "StoryButton", main.OnStoryButton);

		GameObject shopObj = Child(canvas, "ShopManager");
		ShopManager shop = shopObj.AddComponent<ShopManager>();
		// The purchaser sits on the same object as ShopManager, and its buy and restore methods
		// back the shop buttons.
		IAPurchaser purchaser = shop.purchaser = shopObj.AddComponent<IAPurchaser>();
		shop.txtGold = Label(shopObj, "GoldText");
		shop.txtPriceGold01 = Label(shopObj, "PriceGold01Text");
		shop.txtPriceGold02 = Label(shopObj, "PriceGold02Text");
		shop.txtPriceHairBand = Label(shopObj, "PriceHairBandText");
		Button(shopObj, "BuyGold01Button", purchaser.BuyConsumableGold01);
		Button(shopObj, "BuyGold02Button", purchaser.BuyConsumableGold02);
		shop.hairBandBuyButton = Button(shopObj, "BuyHairBandButton", purchaser.BuyNonConsumableHairband);
		Button(shopObj, "RestoreButton", purchaser.RestorePurchases);
		shop.hairBandOwnedMark = Label(shopObj, "HairBandOwnedText", "Hairband owned").gameObject;
		// Hidden until ShopManager.OnHairBandPurchased shows it in place of the buy button.
		shop.hairBandOwnedMark.SetActive(false);
		// Starts inactive; ShopManager.ShowShopPurchaseFailPopUp shows it, and its OK button hides
		// it again.
		shop.purchaseFailPopUp = Child(canvas, "PurchaseFailPopUp", false);
		Label(shop.purchaseFailPopUp, "PurchaseFailText", "The purchase could not be verified.");
		Button(shop.purchaseFailPopUp, "PurchaseFailOKButton", shop.OnPurchaseFailPopUpOKButton);
	}

	static void BuildStoryModeScene()
	{
		GameObject canvas = Child(null, "Canvas");
		GameObject root = Child(null, "GameSceneManager");
		StoryModeScene scene = root.AddComponent<StoryModeScene>();
		// A second IAPurchaser, on the story root, backs HairBandButton.
		IAPurchaser purchaser = root.AddComponent<IAPurchaser>();
		scene.efManager = root.AddComponent<EF>();
		scene.objSprites = FillSprites(root.AddComponent<ObjectSprites>(), StoryModeScene.MAX_CHAR_SPRITE);
		scene.charSprites = FillSprites(root.AddComponent<CharacterSprites>(), StoryModeScene.MAX_CHAR_SPRITE);
		scene.storySprites = FillSprites(root.AddComponent<StorySprites>(), 3 * StorySprites.FRAME_COUNT);
		scene.sprGroundOff = new Sprite("sprGroundOff");
		scene.sprStone = new Sprite("sprStone");

		scene.mapPanel = Child(canvas, "MapPanel");
		scene.characterImage = Child(canvas, "Hero").AddComponent<Image>();
		scene.questClearImage = Child(canvas, "QuestClearImage").AddComponent<Image>();
		scene.questClearImage.transform.localPosition = new Vector3(-880f, 15f);
		scene.questClearPopUpImage = Child(canvas, "QuestClearPopUpImage").AddComponent<Image>();
		scene.questClearPopUpImage.transform.localPosition = new Vector3(1280f, 152f);
		GameObject questList = Child(canvas, "QuestListPanel");
		// Three quest boxes, named QuestBox1 to QuestBox3, each with an Image.
		scene.questListPanel = new GameObject[3];
		for (int i = 0; i < scene.questListPanel.Length; i++)
		{
			scene.questListPanel[i] = Child(questList, "QuestBox" + (i + 1));
			scene.questListPanel[i].AddComponent<Image>();
		}
		scene.txtGoldBoxCurrentHave = Label(canvas, "GoldText");
		scene.txtStageMoves = Label(canvas, "StageMovesText");
		scene.txtCurrentQuestMoves = Label(canvas, "QuestMovesText");
		scene.txtStageBestMoves = Label(canvas, "BestMovesText");
		GameObject continueButton = Button(canvas, "InfiniteMoveContinueButton", scene.OnInfiniteMoveContinueButton);
		// The continue button's CanvasGroup is stored on the scene, alongside its Button.
		scene.infiniteMoveContinueButtonCG = continueButton.AddComponent<CanvasGroup>();
		Button(canvas, "HairBandButton", purchaser.BuyNonConsumableHairband);

		// Starts inactive; GameOverScript.ShowGameOver shows it, and RetryButton hides it and
		// sends "RestartCurrentStage" to GameSceneManager.
		GameObject gameOver = Child(canvas, "GameOverPopUp", false);
		scene.gameOverPanel = gameOver.AddComponent<GameOverScript>();
		scene.gameOverPanel.txtCause = Label(gameOver, "CauseText");
		Button(gameOver, "RetryButton", scene.gameOverPanel.OnRetryButton);

		scene.questCompleteBGPanel = Child(canvas, "QuestCompleteBGPanel", false);
		GameObject starPanel = Child(scene.questCompleteBGPanel, "StageClearStarPanel");
		CanvasGroup starPanelCG = starPanel.AddComponent<CanvasGroup>();
		// Alpha 0 hides the star panel from texts and buttons, and no raycasts keeps its buttons
		// untappable; raising the alpha alone lists its texts but still leaves StageClearOKButton
		// out of Tap.
		starPanelCG.alpha = 0f;
		starPanelCG.blocksRaycasts = false;
		scene.questCompleteStarBGImagePanel = Child(starPanel, "StarBGImagePanel");
		WithCanvasGroup<CanvasFadeIn>(scene.questCompleteStarBGImagePanel, 0f);
		for (int i = 1; i <= 3; i++)
		{
			// The stars start inactive one by one, so "shown:" lists only those that have been
			// turned on.
			Child(scene.questCompleteStarBGImagePanel, "StarImage" + i, false).AddComponent<Image>();
		}
		Label(scene.questCompleteStarBGImagePanel, "StageTotalMovesValue");
		Label(scene.questCompleteStarBGImagePanel, "Star2Value");
		Label(scene.questCompleteStarBGImagePanel, "Star3Value");
		GameObject bonus = Child(scene.questCompleteStarBGImagePanel, "BonusPanel");
		bonus.AddComponent<CanvasGroup>().alpha = 0f;
		Label(bonus, "BonusGoldValue");
		GameObject buttons = Child(starPanel, "ButtonsPanel");
		WithCanvasGroup<CanvasFadeIn>(buttons, 0f);
		Button(buttons, "StageClearOKButton", scene.OnStageClearButton);
	}

	static GameObject BuildDialogPanel()
	{
		GameObject panel = Child(null, "DialogPanel");
		GameObject manager = Child(panel, "DialogManager");
		DialogScript ds = manager.AddComponent<DialogScript>();
		ds.charSprites = FillSprites(manager.AddComponent<CharacterSprites>(), StoryModeScene.MAX_CHAR_SPRITE);
		ds.imgPortrait = Child(manager, "Portrait").AddComponent<Image>();
		ds.txtDialog = Label(manager, "DialogText");
		// The Button on the panel root makes "tap DialogPanel" advance the dialog through
		// DialogScript.OnDialogTap.
		panel.AddComponent<Button>().onClick.AddListener(ds.OnDialogTap);
		return panel;
	}

	static GameObject BuildReviewPopUpPanel()
	{
		GameObject panel = Child(null, "ReviewPopUpPanel");
		ReviewPopUpScript popUp = panel.AddComponent<ReviewPopUpScript>();
		Label(panel, "ReviewText", "Enjoying the story? Rate it!");
		// Both buttons end in ReviewPopUpScript.ClosePopUp, which messages GameSceneManager and
		// destroys this panel.
		Button(panel, "RateButton", popUp.OnRateButton);
		Button(panel, "LaterButton", popUp.OnLaterButton);
		return panel;
	}
}
