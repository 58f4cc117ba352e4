/*
 * Acts as the game's data layer over the shooter.db SQLite database through SqliteOrmModel. It
 * reads rows for levels, missions, achievements, weapons, skills, items and rewards with
 * SelectAll, applies game rules to them and writes changed rows back with Update. Callers reach it
 * through the lazily built Instance, whose first use runs Prepare to initialise rows and derive
 * level, HP and energy cap from the player's experience. Player progress lives in GameContext,
 * which many methods both read and write. Most item count changes go through UpdateItemInfo, which
 * clamps, saves, posts an event and logs currency flow.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Dev;
using Jalrinor.Datas.Sqlites.Orm;
using Jalrinor.Excel;
using Jalrinor.Res;
using Jalrinor.Cs;
using Jalrinor.Events;
using CharacterInfo = Jalrinor.Excel.CharacterInfo;

public class ShooterData : SqliteOrmModel {
	/// <summary>
	/// Update-type tags passed to UpdateItemInfo. They are forwarded to the analytics calls, and
	/// TYPE_BUY stops gold and money gains from being logged as income.
	/// </summary>
	public const string TYPE_INNER = "Inner";
	public const string TYPE_ACHIEVEMENT = "Achievement";
	public const string TYPE_COLLECTION = "Collection";
	public const string TYPE_UNLOCK = "Unlock";
	public const string TYPE_SPECIALSALE = "SpecialSale";
	public const string TYPE_DAILYCHALLENGE = "DailyChallenge";
	public const string TYPE_DAILYREWARD = "DailyReward";
	public const string TYPE_REWARD = "Reward";
	public const string TYPE_MISSION = "Mission";
	public const string TYPE_BUY = "Buy";
	public const string TYPE_USE = "Use";
	public const string TYPE_UPGRADE = "Upgrade";
	public const string TYPE_LOTTERY = "Lottery";

	public const string DB_NAME = "shooter.db";

	/// <summary>
	/// Item row IDs used as keys for GetItemInfo. UpdateItemInfo compares against ID_GOLD and
	/// ID_MONEY to pick which currency analytics to send.
	/// </summary>
	public const string ID_MONEY = "item01";
	public const string ID_GOLD = "item02";
	public const string ID_ENERGY = "item03";
	public const string ID_EXTRA_SLOT = "extra_slot";
	public const string ID_MEDAL = "medal";
	public const string ID_SCORE= "score";
	public const string ID_RANDOM = "random_skill";
	public const string ID_FREE_ROLL = "free_roll";
	public const string ID_GOLD_ROLL = "gold_roll";

	public const string REWARD_KEY = "RewardKey";
	public const string PARTS = "Fragment1,Fragment2";
	public const string PARTS_PVP = "Fragment3,Fragment4,Fragment5,Fragment6";
	public const string PVP = "PVP";

	/// <summary>
	/// Icon paths that GetEmotionStr maps to the matching emoticon token below.
	/// </summary>
	public const string MONEY_ICON = "UI/All0.money_02";
	public const string GOLD_ICON = "UI/All0.gold_02";
	public const string ENERGY_ICON = "UI/All0.power_02";

	public const string MONEY_EMO = "(money)";
	public const string GOLD_EMO = "(gold)";
	public const string ENERGY_EMO = "(energy)";

	/// <summary>
	/// Single shared instance created by Instance and cleared by CloseConnection.
	/// </summary>
	private static ShooterData sInstance;
	/// <summary>
	/// Generator shared by NewGenerator and WorkaroundNewGenerator; whichever of them runs first
	/// creates it.
	/// </summary>
	private static Jalrinor.Datas.Sqlites.Orm.Generator sGenerator;

	/// <summary>
	/// Cumulative experience at the start and end of the last level row examined by CalcPlayerInfo
	/// or LevelUp. They keep the values from the final row when experience exceeds every threshold.
	/// </summary>
	public int currentExpStep;
	public int nextExpStep;
	/// <summary>
	/// Scratch sum of skill weights, rewritten by each call to RandomSkill(List).
	/// </summary>
	private int totalWeight = 0;

	public class RewardResult {
		public int index;
		public RewardInfo rewardInfo;
		public int count;
	}

	/// <summary>
	/// Payload posted through EventManager when a purchase or unlock lacks enough of its cost item.
	/// The itemInfo carries the cost item ID in its price field.
	/// </summary>
	public class ItemInfoEvent {
		public enum Type{
			NotEnough,
		}

		public ItemInfo itemInfo;
		public Type type;

		public ItemInfoEvent(ItemInfo itemInfo, Type type){
			this.itemInfo = itemInfo;
			this.type = type;
		}
	}

	public ShooterData () : base() {
	}

	/// <summary>
	/// sPrepared is set to true before Prepare runs. Prepare's own calls back into Instance, made
	/// through CalcPlayerInfo, therefore return the object without preparing again. Monitor locks
	/// are reentrant on the same thread, so those nested calls do not block.
	/// </summary>
	private static object sLock = new object();
	public static bool sPrepared = false;

	/// <summary>
	/// Creates the instance on first use and runs Prepare once. CloseConnection clears sInstance
	/// but leaves sPrepared true, so a later access builds a fresh object without calling Prepare.
	/// </summary>
	public static ShooterData Instance {
		get {
			lock (sLock) {
				if(sInstance == null){
					sInstance = new ShooterData();
				}
				if(!sPrepared){
					sPrepared = true;
					sInstance.Prepare();
				}
			}
			return sInstance;
		}
	}

	/// <summary>
	/// Closes the ORM connection and drops the singleton, so the next Instance access opens a new
	/// object.
	/// </summary>
	public override void CloseConnection ()
	{
		base.CloseConnection ();
		sInstance = null;
	}

	protected override string GetDbName ()
	{
		return DB_NAME;
	}

	/// <summary>
	/// Calls GetGenerateInfos only when it is the one that creates the shared generator. If
	/// NewGenerator created it first, that call is skipped here.
	/// </summary>
	public static Jalrinor.Datas.Sqlites.Orm.Generator WorkaroundNewGenerator(){
		if (sGenerator == null) {
			sGenerator = new ShooterGenerator();
			sGenerator.GetGenerateInfos();
		}
		return sGenerator;
	}

	protected override Jalrinor.Datas.Sqlites.Orm.Generator NewGenerator ()
	{
		if (sGenerator == null) {
			sGenerator = new ShooterGenerator();
		}
		return sGenerator;
	}

	//Prepare
	public void Prepare(){
		List<MissionInfo> missionInfos = GetMissionInfos ();

		for (int i = 0; i < missionInfos.Count; i++) {
			missionInfos[i].Init();
		}

		List<AchievementInfo> achievementInfos = SelectAll<AchievementInfo> ();
		for (int i = 0; i < achievementInfos.Count; i++) {
			achievementInfos[i].Init();
		}

		List<WeaponInfo> weaponInfos = SelectAll<WeaponInfo> ();
		for (int i = 0; i < weaponInfos.Count; i++) {
			weaponInfos[i].Init();
		}

		CalcPlayerInfo();
	}

	/// <summary>
	/// Walks the level rows, summing each row's exp into cumulative thresholds, and stops at the
	/// first threshold that player_exp does not exceed. Example: with exp values [100, 200, 300]
	/// and player_exp 250, the thresholds are 100 and then 300, so the player gets level 2 and row
	/// 1's HP, with currentExpStep 100 and nextExpStep 300. If the experience is beyond the last
	/// threshold, nothing in GameContext changes.
	/// </summary>
	public void CalcPlayerInfo(){
		List<Levelup> levelups = SelectAll<Levelup>();
		
		int exp = GameContext.Instance.player_exp;
		int totalExp = 0;
		for (int i = 0; i < levelups.Count; i++) {
			Levelup levelup = levelups[i];
			
			currentExpStep = totalExp;
			totalExp += levelup.exp;
			nextExpStep = totalExp;
			if(exp <= totalExp){
				GameContext.Instance.player_level = (i + 1);
				GameContext.Instance.player_hp = levelup.hp;
				
				// The energy cap comes from the matched row. Saving with a zero delta and limit on
				// also clamps the current energy down to the new cap.
				ItemInfo energyInfo = Instance.GetEnergyInfo();
				energyInfo.count_limit = levelup.energy;
				UpdateItemInfo(TYPE_INNER, energyInfo, 0, true, true);
				break;
			}
		}
	}

	/// <summary>
	/// Uses the same threshold walk as CalcPlayerInfo() on a supplied exp value but leaves
	/// GameContext untouched. It returns the 1-based level and its row, or -1 with a null row when
	/// exp is past every threshold. It also grants one energy point, capped at the new limit.
	/// </summary>
	public int CalcPlayerInfo(int exp, out Levelup levelUp){
		List<Levelup> levelups = SelectAll<Levelup>();

		int totalExp = 0;
		for (int i = 0; i < levelups.Count; i++) {
			Levelup levelup = levelups[i];

			currentExpStep = totalExp;
			totalExp += levelup.exp;
			nextExpStep = totalExp;
			if(exp <= totalExp){
				levelUp = levelup;

				ItemInfo energyInfo = Instance.GetEnergyInfo();
				energyInfo.count_limit = levelup.energy;
				energyInfo.count = Mathf.Min(energyInfo.count + 1, energyInfo.count_limit);
				UpdateItemInfo(TYPE_INNER, energyInfo, 0, true, true);

				return i + 1;
			}
		}
		levelUp = null;
		return -1;
	}


	/// <summary>
	/// Uses a strict comparison and then applies the stats of the following row, clamped to the
	/// last row. It also sets player_exp to the reached threshold. Example: with exp values [100,
	/// 200] and player_exp 50, the loop stops at i = 0 with a threshold of 100. The player gets
	/// level 1, row 1's HP and energy cap, and an exp of 100.
	/// </summary>
	public void LevelUp(){
		List<Levelup> levelups = SelectAll<Levelup>();
		
		int exp = GameContext.Instance.player_exp;
		int totalExp = 0;
		for (int i = 0; i < levelups.Count; i++) {
			Levelup levelup = levelups[i];
			
			currentExpStep = totalExp;
			totalExp += levelup.exp;
			nextExpStep = totalExp;
			if(exp < totalExp){
				levelup = levelups[Mathf.Min(i + 1, levelups.Count - 1)];
				GameContext.Instance.player_level = (i + 1);
				GameContext.Instance.player_hp = levelup.hp;
				GameContext.Instance.player_exp = totalExp;
				
				ItemInfo energyInfo = Instance.GetEnergyInfo();
				energyInfo.count_limit = levelup.energy;
				UpdateItemInfo(TYPE_INNER, energyInfo, 0, true, true);
				break;
			}
		}
	}

	/// <summary>
	/// Completes exactly one task per call: the first unfinished task of the first mission, in
	/// table order, that still has one. Checking tasks 1, 2 and 3 in turn means a mission fills all
	/// three before the next mission is touched.
	/// </summary>
	public void StarUp(){
		List<MissionInfo> missionInfos = SelectAll<MissionInfo> ();
		for (int i = 0; i < missionInfos.Count; i++) {
			MissionInfo missionInfo = missionInfos [i];
			if(!missionInfo.isTask1Complete){
				missionInfo.isTask1Complete = true;
				missionInfo.is_locked = false;
				Update(missionInfo);
				break;
			}

			if(!missionInfo.isTask2Complete){
				missionInfo.isTask2Complete = true;
				missionInfo.is_locked = false;
				Update(missionInfo);
				break;
			}
			
			if(!missionInfo.isTask3Complete){
				missionInfo.isTask3Complete = true;
				missionInfo.is_locked = false;
				Update(missionInfo);
				break;
			}
		}
	}

	/// <summary>
	/// The group argument is treated as zero-based. Missions whose mission_group equals group + 1
	/// are unlocked and saved.
	/// </summary>
	public void UnlockMissionGroup(int group){
		List<MissionInfo> missionInfos = SelectAll<MissionInfo> ();
		for (int i = 0; i < missionInfos.Count; i++) {
			MissionInfo missionInfo = missionInfos [i];
			if(missionInfo.mission_group == group + 1){
				missionInfo.is_locked = false;
				Update(missionInfo);
			}
		}
	}

	/// <summary>
	/// Returns an empty string for any icon other than the three currency icons.
	/// </summary>
	public string GetEmotionStr(string icon){
		string emo = string.Empty;
		switch(icon){
		case MONEY_ICON:
			emo = MONEY_EMO;
			break;
		case GOLD_ICON:
			emo = GOLD_EMO;
			break;
		case ENERGY_ICON:
			emo = ENERGY_EMO;
			break;
		}
		return emo;
	}

	/// <summary>
	/// Indexes the level table by player_level - 1, floored at 0. A level beyond the table's row
	/// count makes the indexer throw.
	/// </summary>
	public Levelup GetLevelup(){
		List<Levelup> levelups = SelectAll<Levelup>();
		
		return levelups[Mathf.Max(GameContext.Instance.player_level - 1, 0)];
	}

	/// <summary>
	/// Returns the row one level below the current one. At level 1 the index floors to 0, so it
	/// returns the same row as GetLevelup.
	/// </summary>
	public Levelup GetLastLevelup(){
		List<Levelup> levelups = SelectAll<Levelup>();
		
		return levelups[Mathf.Max(GameContext.Instance.player_level - 2, 0)];
	}

	public WeaponInfo Weapon1(){
		return GetWeaponInfo (GameContext.Instance.player_weapon1);
	}

	public WeaponInfo Weapon2(){
		return GetWeaponInfo (GameContext.Instance.player_weapon2);
	}

	/// <summary>
	/// Returns the first unowned weapon, in table order, that shares a type with either equipped
	/// weapon and has more power than it. Weapon1 is checked before Weapon2 for each row. It
	/// returns null when no row qualifies.
	/// </summary>
	public WeaponInfo GetNotOwnedWeapon(){
		List<WeaponInfo> weaponInfos = GetWeaponInfos ();
		
		WeaponInfo weapon1 = Weapon1();
		WeaponInfo weapon2 = Weapon2();
		for (int i = 0; i < weaponInfos.Count; i++) {
			WeaponInfo weaponInfo = weaponInfos[i];
			if(!weaponInfo.isOwned){
				if(weaponInfo.type == weapon1.type && weaponInfo.power > weapon1.power){
					return weaponInfo;
				}else if(weaponInfo.type == weapon2.type && weaponInfo.power > weapon2.power){
					return weaponInfo;
				}
			}
		}
		return null;
	}

	public WeaponInfo GetSpecialSaleWeapon(){
		List<WeaponInfo> weaponInfos = GetWeaponInfos ();
		for (int i = 0; i < weaponInfos.Count; i++) {
			WeaponInfo weaponInfo = weaponInfos[i];
			if(weaponInfo.isSpecialSale){
				return weaponInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Picks one achievement per group_id from the rows sorted by id. The pick is the first
	/// available row of the group, or the group's last row when none is available. isLast looks
	/// only at the next row, so a group is treated as a contiguous run in id order. The
	/// short-circuit keeps the last index from reading past the list. Example: for group rows a1,
	/// a2, a3 with only a2 available, a2 is returned with currentStar 2 and maxStar 3.
	/// </summary>
	public List<AchievementInfo> GetAvailableAchievementInfos(){
		List<AchievementInfo> achievementInfos = SelectAll<AchievementInfo>().OrderBy(left => left.id).ToList<AchievementInfo>();

		List<AchievementInfo> availableAchievementInfos = new List<AchievementInfo>();

		List<string> group = new List<string>(); 

		for (int i = 0; i < achievementInfos.Count; i++) {
			AchievementInfo achievementInfo = achievementInfos[i];
			bool isLast = i >= achievementInfos.Count - 1 || achievementInfo.group_id != achievementInfos[i + 1].group_id;
			if(achievementInfo.IsAwailable() || isLast){
				if(!group.Contains(achievementInfo.group_id)){
					availableAchievementInfos.Add(achievementInfo);
					achievementInfo.currentStar = GetCurrentStar(achievementInfo);
					achievementInfo.maxStar = GetMaxStar(achievementInfo);
					group.Add(achievementInfo.group_id);
				}
			}
		}

		return availableAchievementInfos;
	}

	/// <summary>
	/// Counts all achievement rows sharing the given group_id.
	/// </summary>
	public int GetMaxStar(AchievementInfo achievementInfo){
		List<AchievementInfo> achievementInfos = SelectAll<AchievementInfo>().OrderBy(left => left.id).ToList<AchievementInfo>();

		return achievementInfos.Count(info => info.group_id.Equals(achievementInfo.group_id));
	}

	/// <summary>
	/// Returns the 1-based position of the achievement within its group, in id order. If its id is
	/// not found, the result is the group size plus one.
	/// </summary>
	public int GetCurrentStar(AchievementInfo achievementInfo){
		List<AchievementInfo> achievementInfos = SelectAll<AchievementInfo>().OrderBy(left => left.id).ToList<AchievementInfo>();

		int index = 1;

		List<AchievementInfo> targetInfos = achievementInfos.Where(info => info.group_id.Equals(achievementInfo.group_id)).ToList<AchievementInfo>();
		for (int i = 0; i < targetInfos.Count; i++) {
			if(targetInfos[i].id.Equals(achievementInfo.id)){
				break;
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Counts achievements that are done but whose reward has not been collected yet.
	/// </summary>
	public int GetDoneAchivementInfosCount(){
		int count = 0;
		List<AchievementInfo> achievementInfos = SelectAll<AchievementInfo>();
		for (int i = 0; i < achievementInfos.Count; i++) {
			AchievementInfo achievementInfo = achievementInfos[i];
			if(achievementInfo.IsDone() && !achievementInfo.isRewarded){
				count ++;
			}
		}
		return count;
	}

	/// <summary>
	/// Sums finished tasks across all missions; this is the star total that drives unlocking in
	/// GetMissionInfos.
	/// </summary>
	public int GetMissionStarCount(){
		int starCounts = 0;
		List<MissionInfo> missionInfos = SelectAll<MissionInfo> ();
		for (int i = 0; i < missionInfos.Count; i++) {
			starCounts += missionInfos[i].GetFinishedTaskCount();
		}
		return starCounts;
	}

	/// <summary>
	/// Besides returning every mission, this unlocks and saves each locked mission whose star_limit
	/// the current star total meets. It only does so when that mission starts a new group run,
	/// meaning its group differs from the previous row. It then stores in st_mission_max the
	/// 1-based position of the last unlocked mission in table order. Every caller therefore
	/// triggers these database writes.
	/// </summary>
	public List<MissionInfo> GetMissionInfos(){
		List<MissionInfo> mInfos = SelectAll<MissionInfo> ();
		int currentStarCount = GetMissionStarCount ();
		
		MissionInfo lastMInfo = null;
		int missionMax = 1;
		for (int i = 0; i < mInfos.Count; i++) {
			MissionInfo mInfo = mInfos[i];
			
			if(currentStarCount >= mInfo.star_limit && mInfo.is_locked && (lastMInfo == null || mInfo.mission_group != lastMInfo.mission_group)){
				mInfo.is_locked = false;
				Update(mInfo);
			}
			
			lastMInfo = mInfo;
			
			if(!mInfo.is_locked){
				missionMax = i + 1;
			}
		}

		GameContext.Instance.st_mission_max = missionMax;
		
		return mInfos;
	}

	/// <summary>
	/// Returns the mission just before the one with the given ID. It returns null when that mission
	/// is first or the ID is not found.
	/// </summary>
	public MissionInfo GetLastMissionInfo(string id){
		MissionInfo lastMissionInfo = null;
		MissionInfo prevMissionInfo = null;

		List<MissionInfo> missionInfos = GetMissionInfos ();
		for (int i = 0; i < missionInfos.Count; i++) {
			MissionInfo missionInfo = missionInfos[i];
			if(missionInfo.ID.Equals(id)){
				lastMissionInfo = prevMissionInfo;
				break;
			}
			prevMissionInfo = missionInfo;
		}
		return lastMissionInfo;
	}

	/// <summary>
	/// Returns the mission after the given one, or the mission itself when it is the last row. It
	/// returns null when the ID is not found.
	/// </summary>
	public MissionInfo GetNextMissionInfo(string id){
		MissionInfo nextMissionInfo = null;
		
		List<MissionInfo> missionInfos = GetMissionInfos ();
		for (int i = 0; i < missionInfos.Count; i++) {
			MissionInfo missionInfo = missionInfos[i];
			if(missionInfo.ID.Equals(id)){
				nextMissionInfo = missionInfos[Mathf.Min(i + 1, missionInfos.Count - 1)];
				break;
			}
		}
		return nextMissionInfo;
	}


	/// <summary>
	/// Scans from the end for the latest available mission and converts its list position to a
	/// group with integer division by 10. Example: position 23 gives group 2. It returns 0 when
	/// nothing is available.
	/// </summary>
	public int GetLatestMissionGroup(){
		int group = 0;
		List<MissionInfo> missionInfos = GetMissionInfos ();
		for (int i = missionInfos.Count - 1; i >= 0; i--) {
			MissionInfo missionInfo = missionInfos[i];
			if(missionInfo.IsAvailable()){
				group = i / 10;
				break;
			}
		}
		return group;
	}

	public List<MissionInfo> GetMissionInfos(int mission_group){
		return GetMissionInfos ().Where (mi => mi.mission_group == mission_group).ToList<MissionInfo>();
	}

	/// <summary>
	/// Collects up to three available missions that drop the given item in any of their three drop
	/// slots. The scan runs from the end of the list, so later missions come first.
	/// </summary>
	public List<MissionInfo> GetPartFragMission(string id){
		List<MissionInfo> mInfos = GetMissionInfos ();
		List<MissionInfo> pInfos = new List<MissionInfo> ();
		for (int i = mInfos.Count - 1; i >= 0; i--) {
			if(pInfos.Count < 3){
				MissionInfo mInfo = mInfos [i];
				if (mInfo.IsAvailable ()) {
					if (mInfo.drop_item1.Equals (id) || mInfo.drop_item2.Equals (id) || mInfo.drop_item3.Equals (id)) {
						pInfos.Add (mInfo);
					}
				}
			}else{
				return pInfos;
			}
		}
		return pInfos;
	}

	/// <summary>
	/// Returns the largest mission_group value, or 0 when there are no missions.
	/// </summary>
	public int GetMissionGroupCount(){
		int max= 0;
		List<MissionInfo> mInfos = GetMissionInfos ();
		for (int i = 0; i < mInfos.Count; i++) {
			MissionInfo mInfo = mInfos[i];
			if(mInfo.mission_group > max){
				max = mInfo.mission_group;
			}
		}
		return max;
	}

	public List<MissionGroup> GetExtraMissionGroups(){
		return SelectAll<MissionGroup> ();
	}

	/// <summary>
	/// Returns the first extra MissionGroup row whose comma list contains the group number, or
	/// null.
	/// </summary>
	public MissionGroup GetExtraMissionGroup(int missionGroup){
		List<MissionGroup> missionGroups = GetExtraMissionGroups ();
		for (int i = 0; i < missionGroups.Count; i++) {
			if(InMissionGroup(missionGroups[i], missionGroup)){
				return missionGroups[i];
			}
		}
		return null;
	}

	/// <summary>
	/// A group needs a download exactly when some extra MissionGroup row lists it.
	/// </summary>
	public bool IsNeedDownload (int missionGroup){
		List<MissionGroup> missionGroups = GetExtraMissionGroups ();
		for (int i = 0; i < missionGroups.Count; i++) {
			if(InMissionGroup(missionGroups[i], missionGroup)){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only the first matching row's download state is consulted. A group listed in no row reports
	/// false.
	/// </summary>
	public bool IsDownloaded(int missionGroup){
		List<MissionGroup> missionGroups = GetExtraMissionGroups ();
		for (int i = 0; i < missionGroups.Count; i++) {
			if(InMissionGroup(missionGroups[i], missionGroup)){
				return missionGroups[i].isDownloaded();
			}
		}
		return false;
	}

	/// <summary>
	/// mission_group holds comma-separated integers, for example "3,4", and each part goes through
	/// int.Parse. A non-numeric part throws out of this method.
	/// </summary>
	private bool InMissionGroup(MissionGroup missionGroup, int missionGroupIndex){
		string[] mgArray = missionGroup.mission_group.Split (new char[]{ ',' });
		for (int i = 0; i < mgArray.Length; i++) {
			if(int.Parse(mgArray[i]) == missionGroupIndex){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the AI rows for the mission, with each row reset, recalculated and given its
	/// character. It returns null for a null or empty mission ID.
	/// </summary>
	public List<AIInfo> GetMissionAIInfos(string missionId){
		if (!string.IsNullOrEmpty (missionId)) {
			List<AIInfo> aInfos = SelectAll<AIInfo> ().Where (aiInfo => missionId.Equals (aiInfo.MissionInfo_ID)).ToList<AIInfo> ();

			for (int i = 0; i < aInfos.Count; i++) {
				AIInfo aInfo = aInfos [i];
				aInfo.generated = false;
				aInfo.CalcAI ();
				aInfo.characterInfo = GetCharacterInfo (aInfo.character_id);
			}
			return aInfos;
		}
		return null;
	}

	public List<AIInfo> GetMissionAIInfos(){
		return GetMissionAIInfos (GameContext.Instance.tmp_current_mission);
	}

	/// <summary>
	/// Returns the task rows whose IDs appear in the mission's comma list, in table order rather
	/// than list order. It returns null when the list is empty.
	/// </summary>
	public List<TaskInfo> GetMissionTaskInfos(MissionInfo missionInfo){
		if (!string.IsNullOrEmpty (missionInfo.tasks)) {
			string[] taskInfoIds = missionInfo.tasks.Split(new char[]{','});
			return SelectAll<TaskInfo> ().Where (taskInfo => {
				for(int i = 0; i < taskInfoIds.Length; i++){
					if(taskInfoIds[i].Equals(taskInfo.ID)){
						return true;
					}
				}
				return false;
			}).ToList<TaskInfo> ();
		}
		return null;
	}
	
	/// <summary>
	/// Indexing [0] on an empty match throws, and the catch turns that into a null result. An
	/// unknown ID therefore yields null, the same as an empty one.
	/// </summary>
	public WeaponInfo GetWeaponInfo(string id){
		try {
			if (!string.IsNullOrEmpty (id)) {
				return SelectAll<WeaponInfo> ().Where (info => id.Equals (info.ID)).ToList<WeaponInfo> ()[0];
			}
		} catch (Exception e){}
		return null;
	}

	/// <summary>
	/// Looks through the missions that come before currentMission and returns the first support
	/// weapon that is neither on special sale, already bought on sale, nor owned. Support entries
	/// after currentMission are never considered.
	/// </summary>
	public WeaponInfo GetTriedWeaponInfo (MissionInfo currentMission){
		WeaponInfo weaponInfo = null;
		List<MissionInfo> mInfos = GetMissionInfos ();
		for (int i = 0; i < mInfos.Count; i++) {
			MissionInfo mInfo = mInfos[i];

			if(mInfo.ID.Equals(currentMission.ID)){
				break;
			}

			if(!string.IsNullOrEmpty(mInfo.support)){
				WeaponInfo wInfo = GetWeaponInfo(mInfo.support);
				if(wInfo != null && !wInfo.isSpecialSale && !wInfo.isSpecialSaled && !wInfo.isOwned){
					weaponInfo = wInfo;
					break;
				}
			}
		}
		return weaponInfo;
	}
	
	public List<WeaponInfo> GetWeaponInfos(){
		return SelectAll<WeaponInfo> ();
	}

	/// <summary>
	/// Returns every weapon with the same type as the given one, including that weapon itself. It
	/// returns null for a null argument.
	/// </summary>
	public List<WeaponInfo> GetWeaponInfos(WeaponInfo weaponInfo){
		try {
			if (weaponInfo != null) {
				return SelectAll<WeaponInfo> ().Where (info => weaponInfo.type.Equals (info.type)).ToList<WeaponInfo> ();
			}
		} catch (Exception e){}
		return null;
	}

	public List<WeaponInfo> GetWeaponInfos(int type){
		try {
			return SelectAll<WeaponInfo> ().Where (info => type.Equals (info.type)).ToList<WeaponInfo> ();
		} catch (Exception e){}
		return null;
	}

	public List<CharacterInfo> GetCharacterInfos(){
		return SelectAll<CharacterInfo> ();
	}

	/// <summary>
	/// Unlike the other lookups, this has no catch. An ID with no matching row lets the
	/// out-of-range exception from [0] reach the caller.
	/// </summary>
	public CharacterInfo GetCharacterInfo(string characterId){
		if (!string.IsNullOrEmpty (characterId)) {
			return GetCharacterInfos().Where (characterInfo => characterId.Equals(characterInfo.ID)).ToList<CharacterInfo> ()[0];
		}
		return null;
	}

	public SkillInfo GetSkillInfo(string id){
		try {
			if (!string.IsNullOrEmpty (id)) {
				return SelectAll<SkillInfo> ().Where (info => info.ID.Equals  (id)).ToList<SkillInfo> ()[0];
			}
		} catch (Exception e){}
		return null;
	}

	/// <summary>
	/// Chooses the skill pool from the current mission in the "ShooterPlaying" scene parameters.
	/// The MissionInfo_02 mission and carrier missions use only skills with level above 0, PvP
	/// missions use levels 0 and 2, and all other cases use every skill.
	/// </summary>
	public SkillInfo RandomSkill(){
		PlayingSceneParam sceneParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam> ("ShooterPlaying");
		if (sceneParam.missionInfo != null) {
			if(sceneParam.missionInfo.ID.Equals("MissionInfo_02") || sceneParam.missionInfo.type == MissionInfo.TYPE_CARRIER){
				return RandomSkill(SelectAll<SkillInfo>().Where(s => s.level > 0).ToList<SkillInfo>());
			}
		}
		if (sceneParam.missionInfo != null) {
			if(sceneParam.missionInfo.type == MissionInfo.TYPE_PVP){
				return RandomSkill(SelectAll<SkillInfo>().Where(s => s.level == 0 || s.level == 2).ToList<SkillInfo>());
			}
		}

		return RandomSkill(SelectAll<SkillInfo>());
	}

	/// <summary>
	/// Weighted pick: it draws an integer in [0, totalWeight) and returns the first skill whose
	/// running weight sum passes it. Zero-weight skills are skipped. Example: with weights [3, 0,
	/// 5] the total is 8. A draw of 4 passes the sum 3, skips the zero-weight skill, and reaches 8
	/// &gt; 4, selecting the third skill. An empty or all-zero pool returns null.
	/// </summary>
	public SkillInfo RandomSkill(List<SkillInfo> skillInfos){
		try {
			SkillInfo skillInfo = null;

			totalWeight = 0;
			for (int i = 0; i < skillInfos.Count; i++) {
				totalWeight += skillInfos[i].weight;
			}

			int random = UnityEngine.Random.Range(0, totalWeight);
			int curr = 0;
			for (int i = 0; i < skillInfos.Count; i++) {
				int count = skillInfos[i].weight;
				if(count > 0){
					curr += count;
					if(curr > random){
						skillInfo = skillInfos[i];
						break;
					}
				}
			}
			
			return skillInfo;
		} catch (Exception e){}
		return null;
	}

	public SkillInfo RandomBuySkill(){
		try {
			SkillInfo skillInfo = null;
			
			List<SkillInfo> skillInfos = SelectAll<SkillInfo> ();
			// The float Range includes both ends and the cast truncates, so the index is 0, 1 or
			// 2. The pick is always one of the first three skill rows.
			skillInfo = skillInfos[(int)UnityEngine.Random.Range(0f, 2.9f)];
			
			return skillInfo;
		} catch (Exception e){}
		return null;
	}


	/// <summary>
	/// Exchanges four ingredient items for the collection's product, but only when every ingredient
	/// count is met. Otherwise nothing changes. The ingredients are subtracted and saved directly,
	/// without clamping or events. A product ID containing RewardKey is rolled through Reward; any
	/// other ID is granted as an item.
	/// </summary>
	public void Collect(CollectionInfo item, Action<List<RewardInfo>> onRewardKey, Action<ItemInfo, int> onItem){
		ItemInfo itemInfo1 = Instance.GetItemInfo (item.collection_01);
		ItemInfo itemInfo2 = Instance.GetItemInfo (item.collection_02);
		ItemInfo itemInfo3 = Instance.GetItemInfo (item.collection_03);
		ItemInfo itemInfo4 = Instance.GetItemInfo (item.collection_04);
		if (itemInfo1.count >= item.collection_01_count && 
		    itemInfo2.count >= item.collection_02_count &&
		    itemInfo3.count >= item.collection_03_count &&
		    itemInfo4.count >= item.collection_04_count) {
			itemInfo1.count -= item.collection_01_count;
			itemInfo2.count -= item.collection_02_count;
			itemInfo3.count -= item.collection_03_count;
			itemInfo4.count -= item.collection_04_count;

			this.Update(itemInfo1);
			this.Update(itemInfo2);
			this.Update(itemInfo3);
			this.Update(itemInfo4);
			if(item.item_id.Contains(REWARD_KEY)){
				List<RewardInfo> rewardInfos = Reward(item.item_id, item.item_count);
				if(onRewardKey != null){
					onRewardKey(rewardInfos);
				}
			}else{
				// onItem runs before UpdateItemInfo, so the callback sees the item's count from
				// before the grant.
				ItemInfo itemInfo = Instance.GetItemInfo(item.item_id);
				if(onItem != null){
					onItem(itemInfo, item.item_count);
				}
				UpdateItemInfo(TYPE_COLLECTION, itemInfo, item.item_count, false, true);
			}

			GameContext.Instance.st_cards_exchange ++;

			FlurryLogger.Instance.Collection(item.id);
		}
	}

	public bool IsCollectionsAvailable(){
		List<CollectionInfo> collectionInfos = SelectAll<CollectionInfo> ();
		for (int i = 0; i < collectionInfos.Count; i++) {
			if(collectionInfos[i].IsAvailable()){
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Same check as IsCollectionsAvailable but counts every available exchange instead of stopping
	/// at the first.
	/// </summary>
	public int CollectionsAvailableCount(){
		int count = 0;
		List<CollectionInfo> collectionInfos = SelectAll<CollectionInfo> ();
		for (int i = 0; i < collectionInfos.Count; i++) {
			if(collectionInfos[i].IsAvailable()){
				count ++;
			}
		}
		return count;
	}

	public ItemInfo GetRandomSkill(){
		return GetItemInfo (ID_RANDOM);
	}

	public ItemInfo GetEnergyInfo(){
		return GetItemInfo (ID_ENERGY);
	}

	public ItemInfo GetExtraSlot(){
		return GetItemInfo (ID_EXTRA_SLOT);
	}
	
	public ItemInfo GetFreeRoll(){
		return GetItemInfo (ID_FREE_ROLL);
	}
	
	public ItemInfo GetGoldRoll(){
		return GetItemInfo (ID_GOLD_ROLL);
	}


	/// <summary>
	/// Lookups that find nothing add null entries, so the list always has three elements in the
	/// listed order.
	/// </summary>
	public List<ItemInfo> GetShopItemInfo(){
		string[] ids = "Package_01,Package_02,Package_03".Split (new char[]{ ',' });
		List<ItemInfo> itemInfos = new List<ItemInfo>();
		for (int i = 0; i < ids.Length; i++) {
			itemInfos.Add(GetItemInfo(ids[i]));
		}
		return itemInfos;
	}

	public List<ItemInfo> GetChestItemInfo(){
		string[] ids = "Chest_01,Chest_02,Chest_03,Chest_04".Split (new char[]{ ',' });
		List<ItemInfo> itemInfos = new List<ItemInfo>();
		for (int i = 0; i < ids.Length; i++) {
			itemInfos.Add(GetItemInfo(ids[i]));
		}
		return itemInfos;
	}

	public List<ItemInfo> GetCollectionRoll(){
		try {
			return SelectAll<ItemInfo> ().Where (info => "collection01".Equals(info.ID) || "collection02".Equals(info.ID) || "collection03".Equals(info.ID) || "collection04".Equals(info.ID)).ToList<ItemInfo> ();
		} catch (Exception e){}
		return null;
	}
	
	public ItemInfo GetItemInfo(string id){
		try {
			if (!string.IsNullOrEmpty (id)) {
				return SelectAll<ItemInfo> ().Where (info => id.Equals (info.ID)).ToList<ItemInfo> ()[0];
			}
		} catch (Exception e){}
		return null;
	}
	
	/// <summary>
	/// An item's price field names the item used to pay for it; this returns that currency row, or
	/// null when the item is unknown.
	/// </summary>
	public ItemInfo GetCostItemInfo(string id){
		ItemInfo itemInfo = GetItemInfo (id);
		if (itemInfo != null) {
			return GetItemInfo (itemInfo.price);
		}
		return null;
	}

	public TDataItem GetDataItem<TDataItem>(string dataId) where TDataItem : class, IDataItem<string>{
		try {
			if (!string.IsNullOrEmpty (dataId)) {
				return SelectAll<TDataItem> ().Where (dataItem => dataId.Equals (dataItem.DataId)).ToList<TDataItem> ()[0];
			}
		} catch (Exception e){}
		return null;
	}
	
	/// <summary>
	/// Resolves the table from the ID prefix before the first underscore. For example,
	/// "MissionInfo_02" looks up the type Jalrinor.Excel.MissionInfo, and its rows are then
	/// searched for a matching DataId. Any failure, including an unresolvable type name, is logged
	/// and gives null.
	/// </summary>
	public IDataItem<string> GetDataItem(string dataId){
		try {
			if (!string.IsNullOrEmpty (dataId)) {
				string type = dataId.Split(new char[]{'_'})[0];
				Type modelType = System.Type.GetType("Jalrinor.Excel." + type);
				System.Collections.IList infos = SelectAll(modelType);  
				
				for (int i = 0; i < infos.Count; i++) {
					object o = infos[i];
					if(dataId.Equals(((IDataItem<string>)o).DataId)){
						return o as IDataItem<string>;
					}
				}
			}
		} catch (Exception e){
			Log.E (e.ToString ());
		}
		return null;
	}

	public void UpdateItemInfo(String updateType, string id, int count, bool notify = true, bool limit = true){
		ItemInfo itemInfo = GetItemInfo (id);
		UpdateItemInfo (updateType, itemInfo, count, notify, limit);
	}

	/// <summary>
	/// With limit on, the new count is clamped to [0, count_limit]. Example: count 8, limit 10 and
	/// delta +5 give 10. With limit off, the delta is added as is. The analytics receive the
	/// requested delta, not the clamped change. A zero delta saves and posts but logs nothing.
	/// </summary>
	public void UpdateItemInfo(String updateType, ItemInfo itemInfo, int count = 0, bool notify = true, bool limit = true){
		if (limit) {
			itemInfo.count = Mathf.Max (0, Mathf.Min (itemInfo.count_limit, itemInfo.count + count));
		} else {
			itemInfo.count += count;
		}
		Update (itemInfo);
		
		if (notify) {
			EventManager.Instance.Post<ItemInfo> (itemInfo);
			// Gold and money gains are logged unless they come from TYPE_BUY. Spends are logged
			// with tmp_buy_type, which is then cleared. The first spend of each currency is logged
			// once more, guarded by a flag in GameContext.
			if(itemInfo.ID.Equals(ID_GOLD)){
				if(count > 0){
					switch(updateType){
					case TYPE_BUY:
						break;
					default:
						FlurryLogger.Instance.Golds_Out(updateType, count);
						break;
					}
				}else if(count < 0){
					FlurryLogger.Instance.Golds_Consume(GameContext.Instance.tmp_buy_type, GameContext.Instance.st_install_day, GameContext.Instance.st_mission_max, -count);
					if(!GameContext.Instance.first_golds_consume){
						GameContext.Instance.first_golds_consume = true;
						FlurryLogger.Instance.First_Golds_Consume(GameContext.Instance.tmp_buy_type, GameContext.Instance.st_install_day, GameContext.Instance.st_mission_max, -count);
					}
					GameContext.Instance.tmp_buy_type = string.Empty;
				}
			}else if(itemInfo.ID.Equals(ID_MONEY)){
				if(count > 0){
					switch(updateType){
					case TYPE_BUY:
						break;
					default:
						FlurryLogger.Instance.Bucks_Out(updateType, count);
						break;
					}
				}else if(count < 0){
					FlurryLogger.Instance.Bucks_Consume(GameContext.Instance.tmp_buy_type, GameContext.Instance.st_install_day, GameContext.Instance.st_mission_max, -count);
					if(!GameContext.Instance.first_bucks_consume){
						GameContext.Instance.first_bucks_consume = true;
						FlurryLogger.Instance.First_Bucks_Consume(GameContext.Instance.tmp_buy_type, GameContext.Instance.st_install_day, GameContext.Instance.st_mission_max, -count);
					}
					GameContext.Instance.tmp_buy_type = string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Sets tmp_buy_type before spending so the currency consume log records the weapon ID. On
	/// success the weapon's item count is set to 1 and the cost is charged with a negative delta.
	/// On failure the shortage event carries a stub item whose price is the cost currency, and
	/// onFailed receives the weapon's item row.
	/// </summary>
	public void UnlockWeaponInfo(WeaponInfo weaponInfo, Action<ItemInfo> onSuccess = null, Action<ItemInfo> onFailed = null){
		GameContext.Instance.tmp_open_type = weaponInfo.ID;
		GameContext.Instance.tmp_buy_type = weaponInfo.ID;

		ItemInfo costItemInfo = GetItemInfo (weaponInfo.limit_price_type);
		ItemInfo itemInfo = GetItemInfo (weaponInfo.ID);

		int costCount = weaponInfo.limit_price_count;
		if(costItemInfo.count >= costCount){
			itemInfo.count = 1;
			UpdateItemInfo(TYPE_UNLOCK, costItemInfo, -costCount, true, true);
			UpdateItemInfo(TYPE_UNLOCK, itemInfo, 0, true, true);

			weaponInfo.limit_unlocked = true;
			this.Update<WeaponInfo>(weaponInfo);

			if(onSuccess != null){
				onSuccess(itemInfo);
			}

			GameContext.Instance.st_weapon_owned = GetOwnedWeaponCount();
			GameContext.Instance.st_weapon_purchased ++;
		}else{
			ItemInfo info = new ItemInfo();
			info.price = weaponInfo.limit_price_type;
			EventManager.Instance.Post<ItemInfoEvent>(new ItemInfoEvent(info, ItemInfoEvent.Type.NotEnough));
			if(onFailed != null){
				onFailed(itemInfo);
			}
		}
	}

	/// <summary>
	/// Returns the first unowned weapon, in table order, flagged as a new unlock whose level
	/// requirement the player meets, or null.
	/// </summary>
	public WeaponInfo GetNewUnlock(){
		WeaponInfo newWeaponInfo = null;
		List<WeaponInfo> weaponInfos = SelectAll<WeaponInfo> ();
		for (int i = 0; i < weaponInfos.Count; i++) {
			WeaponInfo info = weaponInfos[i];
			if(info.limit_level <= GameContext.Instance.player_level && !info.isOwned && info.isNewUnlock){
				newWeaponInfo = info;
				break;
			}
		}
		return newWeaponInfo;
	}

	public int GetOwnedWeaponCount(){
		int count = 0;
		List<WeaponInfo> weaponInfos = SelectAll<WeaponInfo> ();
		for (int i = 0; i < weaponInfos.Count; i++) {
			WeaponInfo info = weaponInfos[i];
			if(info.isOwned){
				count ++;
			}
		}
		return count;
	}

	/// <summary>
	/// The cost is subtracted directly and then saved with a zero delta, so UpdateItemInfo's spend
	/// analytics do not run for this purchase. The weapon item gets +1, clamped to its limit. On
	/// failure onFailed runs before the shortage event is posted.
	/// </summary>
	public void BuySpecial(WeaponInfo weaponInfo, Action<WeaponInfo> onSuccess = null, Action<WeaponInfo> onFailed = null){
		GameContext.Instance.tmp_open_type = weaponInfo.ID;
		GameContext.Instance.tmp_buy_type = weaponInfo.ID;

		ItemInfo costItemInfo = GetItemInfo (weaponInfo.special_price_tye);

		int costCount = weaponInfo.special_price;
		
		if(costItemInfo.count >= costCount){
			costItemInfo.count -= costCount;

			weaponInfo.isSpecialSaled = true;
			weaponInfo.isSpecialSale = false;

			UpdateItemInfo(TYPE_SPECIALSALE, weaponInfo.ID, 1, true, true);
			UpdateItemInfo(TYPE_SPECIALSALE, costItemInfo, 0, true, true);

			this.Update<WeaponInfo>(weaponInfo);

			if(onSuccess != null){
				onSuccess(weaponInfo);
			}

			GameContext.Instance.st_weapon_owned = GetOwnedWeaponCount();
			GameContext.Instance.st_weapon_purchased ++;
		}else{
			if(onFailed != null){
				onFailed(weaponInfo);
			}
			ItemInfo info = new ItemInfo();
			info.ID = weaponInfo.special_price_tye;
			info.price = weaponInfo.special_price_tye;
			EventManager.Instance.Post<ItemInfoEvent>(new ItemInfoEvent(info, ItemInfoEvent.Type.NotEnough));
		}
	}

	public void BuyItemInfo(string id, int count = 1,  Action<ItemInfo> onSuccess = null, Action<ItemInfo> onFailed = null){
		BuyItemInfo (GetItemInfo (id), count, onSuccess, onFailed);
	}

	/// <summary>
	/// Charges price_count times count from the cost item. Example: a price of 50 with count 3
	/// costs 150. The new item count is clamped to count_limit even when that buys fewer units than
	/// were paid for. IDs containing "WeaponInfo" also refresh the weapon statistics.
	/// </summary>
	public void BuyItemInfo(ItemInfo itemInfo, int count = 1, Action<ItemInfo> onSuccess = null, Action<ItemInfo> onFailed = null){
		GameContext.Instance.tmp_open_type = itemInfo.ID;
		GameContext.Instance.tmp_buy_type = itemInfo.ID;

		ItemInfo costItemInfo = GetItemInfo (itemInfo.price);
		int totalCost = itemInfo.price_count * count;
		
		if(costItemInfo.count >= totalCost){
			itemInfo.count = Mathf.Max(0, Mathf.Min(itemInfo.count_limit, itemInfo.count + count));
			UpdateItemInfo(TYPE_BUY, costItemInfo, -totalCost, true, true);
			UpdateItemInfo(TYPE_BUY, itemInfo, 0, true, true);
			if(onSuccess != null){
				onSuccess(itemInfo);
			}
			if(itemInfo.ID.Contains("WeaponInfo")){
				GameContext.Instance.st_weapon_owned = GetOwnedWeaponCount();
				GameContext.Instance.st_weapon_purchased ++;
			}
		}else{
			if(onFailed != null){
				onFailed(itemInfo);
			}
			EventManager.Instance.Post<ItemInfoEvent>(new ItemInfoEvent(itemInfo, ItemInfoEvent.Type.NotEnough));
		}
	}

	/// <summary>
	/// Returns the reward rows sharing the key, or null for an empty key.
	/// </summary>
	public List<RewardInfo> GetRewardInfos(string rewardKey){
		if (!string.IsNullOrEmpty (rewardKey)) {
			List<RewardInfo> rewardInfos = SelectAll<RewardInfo> ();
			return rewardInfos.Where (rewardInfo => rewardKey.Equals(rewardInfo.key)).ToList<RewardInfo>();
		}
		return null;
	}
	
	public List<RewardInfo> Reward(string rewardKey, int rewardCount = 1, bool limit = true){
		return Reward (GetRewardInfos (rewardKey), rewardCount, limit);
	}

	/// <summary>
	/// The first row's sample field sets the mode for all rows. A positive sample draws that many
	/// rewards with replacement for each of rewardCount rounds. A negative sample draws its
	/// absolute value in rewards without replacement, scanning the pool from its end and removing
	/// each pick's weight. A sample of 0 draws nothing. Example: weights [2, 5, 3] and a draw of 6
	/// skip row 0, leaving 4, and then pick row 1 because 5 &gt; 4.
	/// </summary>
	public List<RewardInfo> Reward(List<RewardInfo> rewardInfos, int rewardCount = 1, bool limit = true){
		List<RewardInfo> resultInfos = new List<RewardInfo> ();
		
		int totalWeight = 0;
		for (int i = 0; i < rewardInfos.Count; i++) {
			totalWeight += rewardInfos[i].weight;
		}
		
		for (int i = 0; i < rewardCount; i++) {
			int weight = totalWeight;
			int sample = rewardInfos[0].sample;
			if (sample > 0) {
				for (int j = 0; j < sample; j++) {
					int current = weight;
					int random = UnityEngine.Random.Range (0, weight);
					for (int k = 0; k < rewardInfos.Count; k++) {
						RewardInfo rewardInfo = rewardInfos [k];
						if (rewardInfo.weight > random) {
							resultInfos.Add (rewardInfo);
							break;
						}
						random -= rewardInfo.weight;
					}
				}
			} else if (sample < 0) {
				List<RewardInfo> pool = new List<RewardInfo> (rewardInfos);
				for (int j = 0; j > sample; j--) {
					int current = weight;
					int random = UnityEngine.Random.Range (0, weight);
					for (int k = pool.Count - 1; k >= 0; k--) {
						RewardInfo rewardInfo = pool [k];
						if (rewardInfo.weight > random) {
							resultInfos.Add (rewardInfo);
							pool.Remove(rewardInfo);
							weight -= rewardInfo.weight;
							break;
						}
						random -= rewardInfo.weight;
					}
				}
			}
		}
		
		// Each pick rolls an amount in [min, max), with max excluded as in Unity's integer Range,
		// and is granted at once under TYPE_BUY so the gain is not logged as income. A row drawn
		// twice appears twice in the result and holds the amount from its last roll.
		for (int i = 0; i < resultInfos.Count; i++) {
			RewardInfo rewardInfo = resultInfos[i];
			rewardInfo.rewardCount = UnityEngine.Random.Range(rewardInfo.min, rewardInfo.max);
			UpdateItemInfo(TYPE_BUY, rewardInfo.ItemInfo_ID, rewardInfo.rewardCount, true, limit);
		}
		
		return resultInfos;
	}

	/// <summary>
	/// Plain exchange with no clamping, no events and no analytics. It deducts price_count times
	/// count from the cost item and reports whether there was enough.
	/// </summary>
	public bool Buy(ItemInfo itemInfo, int count){
		if (itemInfo != null) {
			ItemInfo costItemInfo = GetItemInfo (itemInfo.price);
			if (costItemInfo.count >= itemInfo.price_count * count) {
				costItemInfo.count -= itemInfo.price_count * count;
				itemInfo.count += count;
				this.Update (costItemInfo);
				this.Update (itemInfo);
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Maps a rank to an insignia by band: 0–9, 10–49, 50–99, 100–299 and 300–499 get icons 06 down
	/// to 02. Negative ranks and ranks of 500 and above fall through to icon 01.
	/// </summary>
	public static string GetMilitaryIcon(long rank){
		if (rank >= 0 && rank <= 9) {
			return "UI/weapons.militaryrank_06";
		}else if(rank > 9 && rank <= 49){
			return "UI/weapons.militaryrank_05";
		}else if(rank > 49 && rank <= 99){
			return "UI/weapons.militaryrank_04";
		}else if(rank > 99 && rank <= 299){
			return "UI/weapons.militaryrank_03";
		}else if(rank > 299 && rank <= 499){
			return "UI/weapons.militaryrank_02";
		}
		return "UI/weapons.militaryrank_01";
	}
}
