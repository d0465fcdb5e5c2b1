/*
 * Looks up a story text by key and returns the entry for the device language. Every key maps to an
 * array of three strings whose order matches langCode minus one. langCode is read again from
 * Application.systemLanguage on each lookup, so a language change takes effect on the next call.
 * The keys are built by the callers: DialogScript builds them from the stage number and line, and
 * GameOverScript from the cause of death.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Story mode's texts in the player's language: langCode 1 English, 2 Korean, 3 Japanese, taken
/// from Application.systemLanguage (any other language reads English).
/// </summary>
public static class localString
{
	/// <summary>
	/// Dialog keys carry a two-digit stage number and _1 or _2, as DialogScript builds them with
	/// ToString("D2"): chapter 2, level 3 is stage 13, which reads STORY_DIALOG_13_1 and then
	/// STORY_DIALOG_13_2. The 27 dialog pairs match the 27 stage maps and DialogScript's 27
	/// speakers. Game-over keys come from the enum name in upper case, so MonsterB reads
	/// STORY_GAMEOVER_MONSTERB. Every array must hold three entries in langCode order.
	/// </summary>
	static readonly Dictionary<string, string[]> storyStrings = new Dictionary<string, string[]>
	{
		{ "STORY_CURRENT_MOVES_FOR_STAR_PANEL", new string[] { "Moves", "번 이동", "手数" } },
		{ "STORY_GAMEOVER_MONSTERA", new string[] { "Monster A caught you!", "몬스터 A에게 잡혔어요!", "モンスターAにつかまった！" } },
		{ "STORY_GAMEOVER_MONSTERB", new string[] { "Monster B caught you!", "몬스터 B에게 잡혔어요!", "モンスターBにつかまった！" } },
		{ "STORY_GAMEOVER_MONSTERC", new string[] { "Monster C caught you!", "몬스터 C에게 잡혔어요!", "モンスターCにつかまった！" } },
		// Each stage's closing dialog: _1 is the stage's speaker, _2 the hero.
		{ "STORY_DIALOG_01_1", new string[] { "The candles are back in the chapel. Thank you!", "촛불이 예배당에 돌아왔어요. 고마워요!", "ろうそくが礼拝堂に戻りました。ありがとう！" } },
		{ "STORY_DIALOG_01_2", new string[] { "Anything else I can do?", "더 도울 일이 있나요?", "ほかに手伝えることは？" } },
		{ "STORY_DIALOG_02_1", new string[] { "The bell rings again. Go east to the orchard.", "종이 다시 울려요. 동쪽 과수원으로 가세요.", "鐘がまた鳴ります。東の果樹園へ行きなさい。" } },
		{ "STORY_DIALOG_02_2", new string[] { "I'm on my way.", "지금 갈게요.", "今行きます。" } },
		{ "STORY_DIALOG_03_1", new string[] { "My apples! Every last one of them!", "내 사과! 하나도 빠짐없이!", "私のりんご！ひとつ残らず！" } },
		{ "STORY_DIALOG_03_2", new string[] { "Watch the goblins next time.", "다음엔 고블린을 조심하세요.", "次はゴブリンに気をつけて。" } },
		{ "STORY_DIALOG_04_1", new string[] { "You found my ribbon! Have you seen my sister?", "리본을 찾았네요! 언니를 보셨나요?", "リボンを見つけてくれた！姉を見なかった？" } },
		{ "STORY_DIALOG_04_2", new string[] { "I will look for her.", "찾아볼게요.", "探してみるよ。" } },
		{ "STORY_DIALOG_05_1", new string[] { "The bridge is open. The castle lies beyond.", "다리가 열렸다. 성은 그 너머에 있다.", "橋が開いた。城はその先だ。" } },
		{ "STORY_DIALOG_05_2", new string[] { "Then I cross it.", "그럼 건너가겠습니다.", "では渡ります。" } },
		{ "STORY_DIALOG_06_1", new string[] { "It is too late for me... save the others.", "나는 늦었어... 다른 사람들을 구해줘.", "私はもう遅い…みんなを助けて。" } },
		{ "STORY_DIALOG_06_2", new string[] { "I promise.", "약속할게.", "約束する。" } },
		{ "STORY_DIALOG_07_1", new string[] { "You move well. Now learn to stop.", "잘 움직이는구나. 이제 멈추는 법을 배워라.", "よく動けるな。次は止まり方を学べ。" } },
		{ "STORY_DIALOG_07_2", new string[] { "Teach me, master.", "가르쳐 주세요, 스승님.", "教えてください、師匠。" } },
		{ "STORY_DIALOG_08_1", new string[] { "The royal seal is safe again. Well done.", "옥새가 무사하구나. 잘했다.", "王の印章が戻った。よくやった。" } },
		{ "STORY_DIALOG_08_2", new string[] { "At your service, Your Majesty.", "분부만 내리십시오, 폐하.", "仰せのままに、陛下。" } },
		{ "STORY_DIALOG_09_1", new string[] { "The monsters came from the old tower.", "괴물들은 낡은 탑에서 왔다.", "魔物は古い塔から来た。" } },
		{ "STORY_DIALOG_09_2", new string[] { "Then the tower is next.", "그럼 다음은 탑이군요.", "次は塔ですね。" } },
		{ "STORY_DIALOG_10_1", new string[] { "So you found the tower. Come higher, if you dare.", "탑을 찾았군. 올라올 수 있으면 와 봐라.", "塔を見つけたか。登れるものなら来い。" } },
		{ "STORY_DIALOG_10_2", new string[] { "I will.", "가겠다.", "行くさ。" } },
		{ "STORY_DIALOG_11_1", new string[] { "The forest paths wrap around. Use them.", "숲길은 빙 돌아 이어진다. 이용해라.", "森の道はぐるりとつながっている。使え。" } },
		{ "STORY_DIALOG_11_2", new string[] { "I see the way now.", "이제 길이 보여요.", "道が見えました。" } },
		{ "STORY_DIALOG_12_1", new string[] { "Little hero, you gave back my eggs.", "꼬마 영웅, 내 알을 돌려줬구나.", "小さな勇者よ、卵を返してくれたね。" } },
		{ "STORY_DIALOG_12_2", new string[] { "Keep them safe.", "잘 지키세요.", "大事にしてね。" } },
		{ "STORY_DIALOG_13_1", new string[] { "Stones appear when you least expect them.", "돌은 방심할 때 나타난다.", "石は油断したときに現れる。" } },
		{ "STORY_DIALOG_13_2", new string[] { "I will look twice.", "두 번 살펴볼게요.", "よく見ておきます。" } },
		{ "STORY_DIALOG_14_1", new string[] { "My maps are whole again. The demon hides in the east.", "지도가 다시 온전해졌다. 악마는 동쪽에 숨어 있다.", "地図がそろった。魔王は東に潜んでいる。" } },
		{ "STORY_DIALOG_14_2", new string[] { "East it is.", "동쪽으로 가겠습니다.", "東へ向かいます。" } },
		{ "STORY_DIALOG_15_1", new string[] { "Gold for the brave! Come to my shop.", "용감한 자에게 금화를! 내 상점에 들러.", "勇者に金貨を！店に寄ってくれ。" } },
		{ "STORY_DIALOG_15_2", new string[] { "Maybe later.", "나중에요.", "また今度。" } },
		{ "STORY_DIALOG_16_1", new string[] { "Monsters that move with you are the worst kind.", "너와 함께 움직이는 괴물이 가장 고약하다.", "一緒に動く魔物がいちばん厄介だ。" } },
		{ "STORY_DIALOG_16_2", new string[] { "I will use that.", "그걸 이용할게요.", "それを利用します。" } },
		{ "STORY_DIALOG_17_1", new string[] { "The river spirits are calm again.", "강의 정령들이 다시 잠잠해졌어.", "川の精霊たちが静かになった。" } },
		{ "STORY_DIALOG_17_2", new string[] { "Good. I must hurry.", "다행이다. 서둘러야 해.", "よかった。急がなきゃ。" } },
		{ "STORY_DIALOG_18_1", new string[] { "You keep coming. Why?", "계속 오는군. 왜지?", "まだ来るのか。なぜだ？" } },
		{ "STORY_DIALOG_18_2", new string[] { "To bring the princess home.", "공주님을 집으로 모셔가려고.", "姫を連れて帰るためだ。" } },
		{ "STORY_DIALOG_19_1", new string[] { "Your last lesson: never stop moving.", "마지막 가르침이다. 멈추지 마라.", "最後の教えだ。止まるな。" } },
		{ "STORY_DIALOG_19_2", new string[] { "Thank you, master.", "감사합니다, 스승님.", "ありがとうございます、師匠。" } },
		{ "STORY_DIALOG_20_1", new string[] { "The road to the demon castle is open.", "마왕성으로 가는 길이 열렸다.", "魔王城への道が開いた。" } },
		{ "STORY_DIALOG_20_2", new string[] { "Then I go.", "그럼 가겠습니다.", "では行きます。" } },
		{ "STORY_DIALOG_21_1", new string[] { "The castle gate is ahead. Be careful.", "성문이 바로 앞이다. 조심해라.", "城門はすぐ先だ。気をつけろ。" } },
		{ "STORY_DIALOG_21_2", new string[] { "I will.", "조심할게요.", "気をつけます。" } },
		{ "STORY_DIALOG_22_1", new string[] { "You came for me! But the key is gone.", "저를 구하러 왔군요! 하지만 열쇠가 없어요.", "助けに来てくれたのね！でも鍵がないの。" } },
		{ "STORY_DIALOG_22_2", new string[] { "I will find it.", "제가 찾을게요.", "私が探します。" } },
		{ "STORY_DIALOG_23_1", new string[] { "I hold the hall. Go on!", "홀은 내가 지킨다. 어서 가라!", "広間は私が守る。行け！" } },
		{ "STORY_DIALOG_23_2", new string[] { "Thank you, friend.", "고마워, 친구.", "ありがとう、友よ。" } },
		{ "STORY_DIALOG_24_1", new string[] { "One more tower. I believe in you.", "탑이 하나 더 남았다. 너를 믿는다.", "塔はあとひとつ。お前を信じている。" } },
		{ "STORY_DIALOG_24_2", new string[] { "Almost there.", "거의 다 왔어요.", "もうすぐです。" } },
		{ "STORY_DIALOG_25_1", new string[] { "The key! Now the door will open.", "열쇠예요! 이제 문이 열릴 거예요.", "鍵だわ！これで扉が開く。" } },
		{ "STORY_DIALOG_25_2", new string[] { "Stay close to me.", "제 곁에 계세요.", "そばを離れないで。" } },
		{ "STORY_DIALOG_26_1", new string[] { "This is not over, hero!", "이걸로 끝이 아니다, 용사여!", "これで終わりではないぞ、勇者よ！" } },
		{ "STORY_DIALOG_26_2", new string[] { "It is for today.", "오늘은 끝이야.", "今日のところはな。" } },
		{ "STORY_DIALOG_27_1", new string[] { "We are home at last. Thank you, hero.", "드디어 집이에요. 고마워요, 용사님.", "やっと家に帰れたわ。ありがとう、勇者様。" } },
		{ "STORY_DIALOG_27_2", new string[] { "Welcome home, princess.", "어서 오세요, 공주님.", "おかえりなさい、姫。" } },
	};

	/// <summary>
	/// Computed on every read rather than stored, so it always reflects the current system
	/// language.
	/// </summary>
	public static int langCode
	{
		get
		{
			// Only Korean and Japanese get their own codes; every other system language, Unknown
			// included, falls to 1, the first entry.
			switch (Application.systemLanguage)
			{
				case SystemLanguage.Korean:
					return 2;
				case SystemLanguage.Japanese:
					return 3;
				default:
					return 1;
			}
		}
	}

	/// <summary>
	/// The lookup takes two steps: the key picks the array, and langCode picks the entry within it.
	/// </summary>
	public static string GetLocalizedStringInStoryMode(string key)
	{
		// Korean gives langCode 2, which reads index 1, the second entry. A key missing from the
		// table makes the Dictionary indexer throw KeyNotFoundException, and there is no per-key
		// fallback to English.
		return storyStrings[key][langCode - 1];
	}
}
