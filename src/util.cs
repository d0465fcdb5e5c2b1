/// <summary>The player's gold, kept in SecuredPlayerPrefs; callers Save.</summary>
public static class util
{
	public static int GetGold()
	{
		return SecuredPlayerPrefs.GetInt("Gold", 0);
	}

	public static void SetGold(int gold)
	{
		SecuredPlayerPrefs.SetInt("Gold", gold);
	}
}
