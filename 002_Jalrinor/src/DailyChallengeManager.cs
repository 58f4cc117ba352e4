/*
 * Picks the day's challenge set, saves its date and ids in PlayerPrefs, and reports how many
 * finished challenges still await their reward. GetTodayChallenges builds the list once per
 * instance and caches it. It draws and saves a new random set when about a day has passed since
 * the stored date or when no ids are stored. Otherwise it rebuilds the list from the stored
 * comma-separated ids. IsAvailable and AvailableCount both read that cached list.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Jalrinor.Cs;
using Jalrinor.Achievements;
using Jalrinor.Excel;

public class DailyChallengeManager : Singleton<DailyChallengeManager> {
	
	public const string KEY_CHALLENGE_DATE = "KEY_CHALLENGE_DATE";
	public const string KEY_CHALLENGE_IDS = "KEY_CHALLENGE_IDS";
	public const int CHALLENGE_COUNT = 6;

	private List<DailyChallengeInfo> todayChallenges;

	public bool IsAvailable() {
		GetTodayChallenges ();
		for (int i = 0; i < todayChallenges.Count; i++) {
			DailyChallengeInfo info = todayChallenges[i];
			// A challenge counts only when it is done and its reward has not yet been taken.
			if (!info.is_rewarded && info.isDone) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same test as IsAvailable, but it counts every match instead of stopping at the first.
	/// </summary>
	public int AvailableCount() {
		int count = 0;
		GetTodayChallenges ();
		for (int i = 0; i < todayChallenges.Count; i++) {
			DailyChallengeInfo info = todayChallenges[i];
			if (!info.is_rewarded && info.isDone) {
				count++;
			}
		}
		return count;
	}

	public List<DailyChallengeInfo> GetTodayChallenges() {
		if (todayChallenges == null) {
			DateTime today = AbsDailyBonusEvent.GetToday ();
			// With no stored date, GetYestoday's value is the default, so a first run compares
			// today against that day.
			DateTime stone = DateTime.Parse(PlayerPrefs.GetString(KEY_CHALLENGE_DATE, AbsDailyBonusEvent.GetYestoday().ToString()));

			// Re-generate
			if (((today - stone).TotalDays >= 0.99f || string.IsNullOrEmpty(PlayerPrefs.GetString(KEY_CHALLENGE_IDS, string.Empty)))) {
				PlayerPrefs.SetString(KEY_CHALLENGE_DATE, today.ToString());
				todayChallenges = RandomChallenges();
				SetChallenges(todayChallenges);
			} else {
				todayChallenges = GetChallenges();
			}
		}
		return todayChallenges;
	}

	public List<DailyChallengeInfo> GetChallenges() {
		var infos = ShooterData.Instance.SelectAll<DailyChallengeInfo>();
		List<DailyChallengeInfo> list = new List<DailyChallengeInfo>();
		string[] ids = PlayerPrefs.GetString (KEY_CHALLENGE_IDS).Split (new char[]{ ',' });
		for (int i = 0; i < ids.Length; i++) {
			// Stored ids are taken in order, and each one adds the first matching info after
			// calling Register on it. An id with no match adds nothing.
			list.AddRange(infos.Where(info => {
				if (ids[i] == info.id) {
					info.Register();
					return true;
				}
				return false;
			}).Take(1));
		}
		return list;
	}

	public void SetChallenges(List<DailyChallengeInfo> challenges) {
		string value = string.Empty;
		for (int i = 0; i < challenges.Count; i++) {
			// Joins the ids with commas and no trailing comma, so ids a, b and c give "a,b,c" for
			// GetChallenges to split.
			if (i == 0) {
				value += challenges [i].id;
			} else {
				value += "," + challenges[i].id;
			}
		}
		PlayerPrefs.SetString (KEY_CHALLENGE_IDS, value);
	}

	public List<DailyChallengeInfo> RandomChallenges() {

		int selected = 0;
		HashSet<int> group_ids = new HashSet<int>();
		var infos = ShooterData.Instance.SelectAll<DailyChallengeInfo>();
		List<DailyChallengeInfo> choices = new List<DailyChallengeInfo>();
		// Sweeps the whole table again until six distinct groups are picked, so the table needs at
		// least CHALLENGE_COUNT distinct group_id values for the loop to end.
		while (selected < CHALLENGE_COUNT) {
			for (int i = 0; i < infos.Count; i++) {

				// 每个挑战都有相同的概率，(CHALLENGE_COUNT - selected) / (infos.Count - i)。
				// 如此导致被选中机会不同，选到后面便越有机会被选中。
				if (UnityEngine.Random.value < ((CHALLENGE_COUNT - selected) * 1.0f / (infos.Count - i))) {
					// With 10 infos and none selected, the first row is picked with chance 6/10.
					// Once remaining slots equal remaining rows the ratio reaches 1, and at 6
					// selected it is 0, so no more than six are picked.
					DailyChallengeInfo challenge = infos[i];

					// 不允许挑战类型与已有重复
					if (!group_ids.Contains(challenge.group_id)) {
						group_ids.Add(challenge.group_id);
						selected ++;
						// Newly drawn challenges get Reset, while challenges restored from stored
						// ids get Register in GetChallenges instead.
						challenge.Reset();
						choices.Add(challenge);
					}
				}
			}
		}

		// 按group_id进行排序
		Comparison<DailyChallengeInfo> comparison = new Comparison<DailyChallengeInfo>((d1, d2) => {
			// Sorts ascending by group_id; the groups are distinct, so no two entries compare
			// equal.
			return d1.group_id - d2.group_id;
		});
		choices.Sort (comparison);

		return choices;
	}
}
