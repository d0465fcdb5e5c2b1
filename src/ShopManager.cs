/*
 * Keeps the shop's labels in step with the saved gold, the hairband flag and the store prices.
 * Start reads the saved state, Update copies the three prices each frame once the purchaser is
 * initialized, and the private handlers change the gold or the hairband display when a purchase is
 * reported.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop panel on "ShopManager", beside an IAPurchaser: prices once the store is up, and what
/// IAPurchaser reports of a purchase.
/// </summary>
public class ShopManager : MonoBehaviour
{
	public const int GOLD_PACK1_AMOUNT = 1000;
	public const int GOLD_PACK2_AMOUNT = 5000;

	public IAPurchaser purchaser;
	public Text txtGold;
	public Text txtPriceGold01;
	public Text txtPriceGold02;
	public Text txtPriceHairBand;
	public GameObject hairBandBuyButton;
	public GameObject hairBandOwnedMark;
	public GameObject purchaseFailPopUp;

	void Start()
	{
		txtGold.text = util.GetGold().ToString();
		if (SecuredPlayerPrefs.GetInt("BetaHairBandPurchased", 0) == 1)
		{
			OnHairBandPurchased();
		}
	}

	void Update()
	{
		// Until the purchaser is initialized, the price labels keep the text they already had.
		if (purchaser.IsInitialized())
		{
			txtPriceGold01.text = purchaser.GetLocalizedPriceGold01();
			txtPriceGold02.text = purchaser.GetLocalizedPriceGold02();
			txtPriceHairBand.text = purchaser.GetLocalizedPriceHairBand();
		}
	}

	void OnGoldPack1Purchased()
	{
		AddGold(GOLD_PACK1_AMOUNT);
	}

	void OnGoldPack2Purchased()
	{
		AddGold(GOLD_PACK2_AMOUNT);
	}

	void AddGold(int amount)
	{
		// Saves right after adding, so the new total is stored before the label is refreshed from
		// it; 200 gold plus pack 1 becomes 1200.
		util.SetGold(util.GetGold() + amount);
		SecuredPlayerPrefs.Save();
		txtGold.text = util.GetGold().ToString();
	}

	void OnHairBandPurchased()
	{
		hairBandBuyButton.SetActive(false);
		hairBandOwnedMark.SetActive(true);
	}

	void ShowShopPurchaseFailPopUp()
	{
		purchaseFailPopUp.SetActive(true);
	}

	public void OnPurchaseFailPopUpOKButton()
	{
		purchaseFailPopUp.SetActive(false);
	}
}
