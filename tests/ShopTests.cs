/*
 * Tests of the in-app shop: price labels, one pending purchase at a time, grants after payment,
 * restore on an Apple platform, rejected receipts, and a story mode purchase. Each test starts a
 * scene with Play.Fresh or Play.Story and presses a buy button with Play.Buy. Payment is settled
 * with UnityPurchasing.Pay, and the test then checks gold, PlayerPrefs flags, label text and the
 * recorded Analytics.events.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	static int PurchasesStarted()
	{
		// The count is a running total over the whole log, so later checks in one test include the
		// purchases started earlier.
		return UnityEngine.Debug.lines.Count(l => l.StartsWith("Store purchase started"));
	}

	[Fact]
	public void TheLabelsShowEachProductsCurrencyAndPrice()
	{
		Play.Fresh();

		// Each label holds the currency code, a space, then the price with two decimals.
		Assert.Equal("USD 0.99", Play.Text("PriceGold01Text"));
		Assert.Equal("USD 3.99", Play.Text("PriceGold02Text"));
		Assert.Equal("USD 1.99", Play.Text("PriceHairBandText"));
	}

	[Fact]
	public void AnUnpaidPurchaseGrantsNothingAndOnlyOneStartsAtATime()
	{
		// The store stays connected to the IAPurchaser of the scene that set it up first.
		Play.Fresh();
		Play.Fresh();

		Play.Buy("BuyGold01Button");
		// This second buy comes while the first is still pending, so it starts no purchase and the
		// count stays at 1.
		Play.Buy("BuyGold02Button");
		Assert.Equal(1, PurchasesStarted());
		// A frame passes without Pay, so the pending purchase grants no gold and the label still
		// reads "0".
		Engine.Frame();
		Assert.Equal(0, util.GetGold());
		Assert.Equal("0", Play.Text("GoldText"));

		Play.Buy("BuyGold01Button");
		// After that frame a new buy is accepted, which takes the running count from 1 to 2.
		Assert.Equal(2, PurchasesStarted());
		Engine.Frame();
	}

	[Fact]
	public void APaidGoldPackAddsItsGoldAndSendsItsEvent()
	{
		Play.Fresh();

		Play.Buy("BuyGold02Button");
		Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.Pay());

		Assert.Equal(ShopManager.GOLD_PACK2_AMOUNT, util.GetGold());
		Assert.Equal(ShopManager.GOLD_PACK2_AMOUNT.ToString(), Play.Text("GoldText"));
		// The verification event comes before the purchase event, so index 0 holds "verified" and
		// index 1 holds "game_mode".
		Assert.Equal(new[] { "IAPGold02Verify", "IAPGold02Purchased" }, Analytics.events.Select(e => e.Key));
		Assert.Equal(true, Analytics.events[0].Value["verified"]);
		Assert.Equal("main", Analytics.events[1].Value["game_mode"]);

		// The shop alone, with no scene root, still grants the pack.
		GameObject.Find("GameSceneManager").SetActive(false);
		Play.Buy("BuyGold01Button");
		Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.Pay());
		// Gold adds up across both packs: pack 2 from the first purchase plus pack 1 from this
		// one.
		Assert.Equal(ShopManager.GOLD_PACK1_AMOUNT + ShopManager.GOLD_PACK2_AMOUNT, util.GetGold());
		// With the scene root inactive, the event reports "undefined" as its game mode.
		Assert.Equal("undefined", Analytics.events.Last().Value["game_mode"]);
	}

	[Fact]
	public void APaidHairBandIsOwnedAndRestoredOnAnApplePlatform()
	{
		Host host = Play.Fresh();

		Play.Buy("BuyHairBandButton");
		UnityPurchasing.Pay();
		Assert.Equal(1, PlayerPrefs.GetInt("BetaHairBandPurchased"));
		Assert.NotNull(Play.Shown("HairBandOwnedText"));
		Assert.Null(Play.Shown("BuyHairBandButton"));

		// The flag is cleared first, so reading 1 afterwards can only come from the restore.
		PlayerPrefs.SetInt("BetaHairBandPurchased", 0);
		Application.platform = RuntimePlatform.IPhonePlayer;
		host.Tap("RestoreButton");
		Application.platform = RuntimePlatform.Android;
		Assert.Equal(1, PlayerPrefs.GetInt("BetaHairBandPurchased"));
	}

	[Fact]
	public void AReceiptTheStoreDidNotIssueGrantsNothingAndShowsTheFailPopUp()
	{
		Host host = Play.Fresh();

		Play.Buy("BuyGold01Button");
		// The receipt is built from the bundle identifier plus a path the store never issued.
		UnityPurchasing.Pay(Application.bundleIdentifier + "/gold01/forged");

		Assert.Equal(0, util.GetGold());
		Assert.Equal(false, Analytics.events.Single().Value["verified"]);
		// Tap returns true only when the button was shown and tapped, and tapping it closes the
		// pop-up.
		Assert.True(host.Tap("PurchaseFailOKButton"));
		Assert.Null(Play.Shown("PurchaseFailPopUp"));
	}

	[Fact]
	public void AHairBandBoughtInStoryModeIsWornByTheHero()
	{
		Play.Story(1, 1);
		Assert.StartsWith("sprHero", Play.Scene.characterImage.sprite.name);

		Play.Buy("HairBandButton");
		UnityPurchasing.Pay();

		// "sprHeroHB" also starts with "sprHero", so only this check tells the two sprites apart.
		Assert.StartsWith("sprHeroHB", Play.Scene.characterImage.sprite.name);
		Assert.Equal("story", Analytics.events.Last().Value["game_mode"]);
	}
}
