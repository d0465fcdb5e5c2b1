/*
 * Parses one stage's map from the stageMaps table into a grid of cell codes plus parallel lists of
 * positions, and holds the values that play changes. The constructor is the only parser: it fills
 * mapInfo, finds the hero start, and records each quest item and monster by row and column in
 * matching ArrayLists, with a status list beside them. phaseCount and clearLevelPhaseNumber come
 * from the quest items alone. phase starts at 1 and changes only through SetPhase or a direct
 * write.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// The stage being played: its map of cell codes, the hero's place, the quest items and monsters,
/// and the phase. Cell codes: "." ground, "S" hero start, "B" stone, "B<n>" stone from phase n,
/// "P<n>" quest item of phase n, "e" empty, "MA"/"MB"/"MC" a monster of kind A/B/C starting there.
/// </summary>
public class StoryModeGameInfo
{
	/// <summary>
	/// The constructor sets every monster to Living.
	/// </summary>
	public enum MONSTERSTATUS { Living, WillBeDead, Dead };

	public int chapter;
	public int level;
	/// <summary>
	/// Starts at 1, as the P&lt;n&gt; codes do.
	/// </summary>
	public int phase = 1;
	/// <summary>
	/// The number of distinct P&lt;n&gt; codes on the map, not the number of items.
	/// </summary>
	public int clearLevelPhaseNumber;
	public string[,] mapInfo;
	/// <summary>
	/// Only bottom and right are set by the constructor; top and left stay 0, so rows run
	/// 0..mapBottomIdx and columns 0..mapRightIdx.
	/// </summary>
	public int mapTopIdx, mapBottomIdx, mapLeftIdx, mapRightIdx;
	/// <summary>
	/// X holds the column and Y the row, as the constructor builds it with new Point(j, i).
	/// </summary>
	public Point charPos;
	public Point startPos;
	/// <summary>
	/// Item k sits at row questItemArrY[k] and column questItemArrX[k]; these lists and
	/// questItemCollectedStatus grow together, and each status starts at 0.
	/// </summary>
	public ArrayList questItemArrY = new ArrayList();
	public ArrayList questItemArrX = new ArrayList();
	public ArrayList questItemCollectedStatus = new ArrayList();
	// "P<n>" to the number of quest items of phase n.
	public Hashtable phaseCount = new Hashtable();
	/// <summary>
	/// The same parallel layout applies to each monster kind: Y, X and status at one index describe
	/// one monster.
	/// </summary>
	public ArrayList monsterAArrY = new ArrayList();
	public ArrayList monsterAArrX = new ArrayList();
	public List<MONSTERSTATUS> monsterAStatus = new List<MONSTERSTATUS>();
	public ArrayList monsterBArrY = new ArrayList();
	public ArrayList monsterBArrX = new ArrayList();
	public List<MONSTERSTATUS> monsterBStatus = new List<MONSTERSTATUS>();
	public ArrayList monsterCArrY = new ArrayList();
	public ArrayList monsterCArrX = new ArrayList();
	public List<MONSTERSTATUS> monsterCStatus = new List<MONSTERSTATUS>();

	// For stage index k, the whole parts less (7836 - k) are the two-star and the three-star limits.
	public string[,] minMovesInfo = new string[27, 2] {
		{ "7841.11", "7838.29" },
		{ "7840.48", "7837.82" },
		{ "7839.85", "7836.35" },
		{ "7840.22", "7837.88" },
		{ "7839.59", "7836.41" },
		{ "7840.96", "7837.94" },
		{ "7839.33", "7836.47" },
		{ "7839.70", "7836.0" },
		{ "7835.7", "7832.53" },
		{ "7834.44", "7831.6" },
		{ "7833.81", "7830.59" },
		{ "7835.18", "7832.12" },
		{ "7836.55", "7833.65" },
		{ "7834.92", "7831.18" },
		{ "7837.29", "7834.71" },
		{ "7834.66", "7831.24" },
		{ "7830.3", "7827.77" },
		{ "7836.40", "7833.30" },
		{ "7831.77", "7828.83" },
		{ "7827.14", "7824.36" },
		{ "7827.51", "7824.89" },
		{ "7830.88", "7827.42" },
		{ "7825.25", "7822.95" },
		{ "7827.62", "7824.48" },
		{ "7824.99", "7821.1" },
		{ "7821.36", "7818.54" },
		{ "7819.73", "7816.7" },
	};

	// Stage (chapter-1)*10+level: chapters 1 and 2 have 10 levels, chapter 3 has 7.
	static readonly string[][] stageMaps = {
		// 1-1
		new string[] { ". . B . B", "P1 . . . .", ". S . . B", ". . . . .", "B B . . ." },
		// 1-2
		new string[] { ". . P1 . .", ". B . . .", ". . B . B", ". B . . .", ". S . . B" },
		// 1-3
		new string[] { ". B2 B . .", ". . . B B2", ". . . . B", ". B . B .", "P1 . B2 P2 S" },
		// 1-4
		new string[] { "B2 . . . .", ". . B . .", ". P2 B2 . B", "S . P1 . B", "B . MA B ." },
		// 1-5
		new string[] { "S B . P1 .", ". . B2 . B", ". . . P1 MA", "B . B . .", ". . . P2 B" },
		// 1-6
		new string[] { "S . B B . B2", ". . . . . .", ". . P2 . B2 .", "B P1 . . B2 .", ". B . B . .", "B B . . MA ." },
		// 1-7
		new string[] { ". . . B . B2", ". . MB . . .", ". B MA . B .", "B . P1 . P1 .", "S P2 B . . .", ". P1 B B2 . B" },
		// 1-8
		new string[] { "B MB MA . P1 B", "B B2 . . B P2", "B B2 . B . .", ". . . P1 S .", "P1 B2 . . . .", ". . . . . B" },
		// 1-9
		new string[] { "B . e . . MA", ". . . . B .", "B2 . . . MB B", "P1 P2 . . . B", "S . . B B .", ". . . B2 . B" },
		// 1-10
		new string[] { ". P2 . . . .", "B . B B B B2", ". S B . . MB", ". . . . . e", ". . . P1 . B", "MA B B2 e . B2" },
		// 2-1
		new string[] { ". . . . . .", "B2 B B2 . . .", "e . B . P1 .", "MB S . . MC .", "B P2 . B MA .", ". e B . B B" },
		// 2-2
		new string[] { ". . MB B B .", ". . B . . .", ". B . . . .", "P2 . . B e B", "MC . . B P1 S", ". B2 . . MA ." },
		// 2-3
		new string[] { ". P1 B . . . B", "e e S . B . .", "B2 B MB . MC . .", ". . MA . . . B", ". . B . . . P1", "B . P1 . . B .", ". . . B P2 MA ." },
		// 2-4
		new string[] { ". P1 . . B e .", ". . B2 B . . .", ". S . . B . .", "B . . MC e . P2", ". B B2 . MA B .", "MB B . . P1 . B", "B . . . MA P1 ." },
		// 2-5
		new string[] { ". . . . B2 . B3", "MB . B3 P2 . . .", "B S . P1 B3 . .", "B2 B . B MA . .", "B . . e MA P2 B", ". . B B . . B", "P3 MC . P1 B P2 e" },
		// 2-6
		new string[] { ". MA MB . B B2 .", ". . S . B2 B .", "B MC P1 P3 . . .", "e . B B3 B . P1", ". B . . . . MA", "B B . . . . .", "e B . P2 P2 . B2" },
		// 2-7
		new string[] { ". . . MC B2 B3 MC", ". . B B B P3 MB", ". . MA . MA . B2", ". S B P1 . . .", "B B B . B3 P2 .", ". P1 . B e . .", "B3 . . e . . B" },
		// 2-8
		new string[] { ". . B . MC B3 MC", "MA . MA B3 B P2 .", ". . B3 . S B B", ". B MB . . B .", ". P2 . B B2 . P3", "e . B . e . B2", "B . . P1 MC P2 ." },
		// 2-9
		new string[] { "P1 B B MC P2 . MA", "B . B2 . . . .", ". . . . . MA .", ". MB e e P1 B .", ". . . B . MC B2", "B . P1 B . . .", "S B . . B . ." },
		// 2-10
		new string[] { ". . . . . . .", "P1 . MC B . . .", ". P1 . . . B .", "MB MA B . B . .", ". . B . B B2 e", "MC B . . B MA P2", ". . . . P1 S B" },
		// 3-1
		new string[] { "B . B e . MC .", "MA MA . P2 . . MB", "B . . e . . B3", ". B . . B2 . .", "B2 P3 . . B . .", ". P1 B . . . .", "MC B . B S B ." },
		// 3-2
		new string[] { ". P2 B2 P2 MC . B", "MC . P1 . B2 . .", ". . . B S B3 B2", "B . . . . B .", ". B B B B3 . .", "MB MC P1 B3 B . .", "B P3 e P1 . MA MA" },
		// 3-3
		new string[] { ". P1 . . . . .", "B P2 B2 . MC B B", ". P1 . B3 . . P3", "B3 S . . B . B", "MA . . MA . B2 .", ". B . . MB MC .", ". . . e B B B" },
		// 3-4
		new string[] { "B . B . B . .", ". P2 B . MA B B", ". . . . P3 B3 B", ". B2 . MC B2 P1 MC", "MA B MC . . . .", ". . B3 . . B2 .", ". MB S e P1 P1 B" },
		// 3-5
		new string[] { ". . . P2 B MA B", "B B . MC . . MC", ". . . MA . . B", ". . . MB . B .", "B e B3 S . B2 .", ". . . . B B2 .", "P3 MC P2 P1 B P1 B2" },
		// 3-6
		new string[] { "B . . B . B B2", ". . B B2 . . MC", "B S P1 P2 . B .", "MB . B e . . B3", "B3 . MA . P3 . .", "MC B MA . P2 . .", "P2 . . . . B e" },
		// 3-7
		new string[] { "MC MB MC . . . .", ". P3 . . P2 MC .", ". B . . . B .", ". e B2 . . MA e", ". . . MA B3 P1 B", ". . B . B . B", "B . B B . S ." },
	};

	public StoryModeGameInfo(int ch, int lv)
	{
		chapter = ch;
		level = lv;
		// The stage index is (ch-1)*10+lv-1, so 2-3 gives 12, the thirteenth map; a chapter and
		// level past the 27 maps, such as 3-8 giving 27, throws IndexOutOfRangeException.
		string[] lRows = stageMaps[(ch - 1) * 10 + lv - 1];
		// The width is taken from the first row; every row must split into at least that many
		// cells, or lCells[j] throws.
		int lColumns = lRows[0].Split(' ').Length;
		mapInfo = new string[lRows.Length, lColumns];
		mapBottomIdx = lRows.Length - 1;
		mapRightIdx = lColumns - 1;

		for (int i = 0; i < lRows.Length; i++)
		{
			string[] lCells = lRows[i].Split(' ');
			for (int j = 0; j < lColumns; j++)
			{
				string lCode = lCells[j];
				mapInfo[i, j] = lCode;
				// Stage 1-1 has "S" in row 2, column 1, so startPos is (1, 2); Point is a struct,
				// so charPos holds its own copy and moving it leaves startPos unchanged.
				if (lCode == "S")
				{
					startPos = new Point(j, i);
					charPos = startPos;
				}
				else if (lCode.StartsWith("P"))
				{
					// Any code starting with P counts as a quest item; codes starting with B, as
					// well as "e" and ".", are kept only in mapInfo.
					questItemArrY.Add(i);
					questItemArrX.Add(j);
					questItemCollectedStatus.Add(0);
					// Counts each code: stage 1-3 holds one P1 and one P2, so phaseCount becomes
					// {P1: 1, P2: 1}.
					phaseCount[lCode] = (phaseCount.ContainsKey(lCode) ? (int)phaseCount[lCode] : 0) + 1;
				}
				else if (lCode == "MA")
				{
					monsterAArrY.Add(i);
					monsterAArrX.Add(j);
					monsterAStatus.Add(MONSTERSTATUS.Living);
				}
				else if (lCode == "MB")
				{
					monsterBArrY.Add(i);
					monsterBArrX.Add(j);
					monsterBStatus.Add(MONSTERSTATUS.Living);
				}
				else if (lCode == "MC")
				{
					monsterCArrY.Add(i);
					monsterCArrX.Add(j);
					monsterCStatus.Add(MONSTERSTATUS.Living);
				}
			}
		}

		// For stage 1-3 this gives 2; a map with no P codes gives 0.
		clearLevelPhaseNumber = phaseCount.Count;
	}

	/// <summary>
	/// Sets only phase; phaseCount, clearLevelPhaseNumber and the item lists stay as they are.
	/// </summary>
	public void SetPhase(int newPhase)
	{
		phase = newPhase;
	}
}
