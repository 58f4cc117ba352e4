/*
 * Holds one weapon's configuration row and turns it into the weapon's current stats and upgrade
 * costs. The ORM fills the column fields, and many of those are comma-separated strings. Init then
 * parses those strings into the typed arrays. Stat and price members index those arrays using the
 * four per-part levels (damage, critical, reload, accuracy), always clamping the index into the
 * array's bounds. Init must run before any of those members are read, because the arrays are
 * assigned nowhere else in this class. Ownership and equipped state are read from the ShooterData
 * and GameContext singletons rather than stored here.
 */
namespace Jalrinor.Excel
{
    using System;
    using UnityEngine;
    using Jalrinor.Datas.Sqlites.Orm.Attributes;
    using Jalrinor.Datas.Sqlites.Orm;

    [Serializable]
    public class WeaponInfo : IDataItem<string>, IItemInfo
    {
        public const int TYPE_MACHINEGUN = 1;
        public const int TYPE_SNIPER = 2;

        /// <summary>
        /// 主键，Key
        /// </summary>
        [ColumnAttribute(IsPrimaryKey = true)]
        public string ID;
        /// <summary>
        /// 名称
        /// </summary>
        [ColumnAttribute(Upgrade = true)]
        public string name;
        public bool isNewUnlock;


        [ColumnAttribute(Upgrade = true)]
        public int limit_level;

        [ColumnAttribute(Upgrade = true)]
        public int limit_price_count;

        [ColumnAttribute(Upgrade = true)]
        public string limit_price_type;

        public bool limit_unlocked;

        [ColumnAttribute(Upgrade = true)]
        public int type;

        [ColumnAttribute(Upgrade = true)]
        public int power_init;

        [ColumnAttribute(Upgrade = true)]
        public float power_up_percent;

        [ColumnAttribute(Upgrade = true)]
        public int special_price;
        [ColumnAttribute(Upgrade = true)]
        public string special_price_tye;
        [ColumnAttribute(Upgrade = true)]
        public string dmg_list;
        [ColumnAttribute(Upgrade = true)]
        public string dmg_extra_list;
        [ColumnAttribute(Upgrade = true)]
        public float dmg_range;
        [ColumnAttribute(Upgrade = true)]
        public string cri_list;
        [ColumnAttribute(Upgrade = true)]
        public string rld_list;

        [ColumnAttribute(Upgrade = true)]
        public int cart;

        [ColumnAttribute(Upgrade = true)]
        public string acc_list;
        [ColumnAttribute(Upgrade = true)]
        public int spe;

        [ColumnAttribute(Upgrade = true)]
        public int auto;

        [ColumnAttribute(Upgrade = true)]
        public int auto_dmg;
        [ColumnAttribute(Upgrade = true)]
        public string up_price_list;
        [ColumnAttribute(Upgrade = true)]
        public string up_price_type_list;

        [ColumnAttribute(Upgrade = true)]
        public string part1_up_price_list;
        [ColumnAttribute(Upgrade = true)]
        public string part1_up_price_type_list;

        [ColumnAttribute(Upgrade = true)]
        public string part1_up_option_price_list;
        [ColumnAttribute(Upgrade = true)]
        public string part1_up_option_price_type_list;

        [ColumnAttribute(Upgrade = true)]
        public string part2_up_price_list;
        [ColumnAttribute(Upgrade = true)]
        public string part2_up_price_type_list;

        [ColumnAttribute(Upgrade = true)]
        public string part2_up_option_price_list;
        [ColumnAttribute(Upgrade = true)]
        public string part2_up_option_price_type_list;


        [ColumnAttribute(Upgrade = true)]
        public string part3_up_price_list;
        [ColumnAttribute(Upgrade = true)]
        public string part3_up_price_type_list;

        [ColumnAttribute(Upgrade = true)]
        public string part3_up_option_price_list;
        [ColumnAttribute(Upgrade = true)]
        public string part3_up_option_price_type_list;

        [ColumnAttribute(Upgrade = true)]
        public string part4_up_price_list;
        [ColumnAttribute(Upgrade = true)]
        public string part4_up_price_type_list;

        [ColumnAttribute(Upgrade = true)]
        public string part4_up_option_price_list;
        [ColumnAttribute(Upgrade = true)]
        public string part4_up_option_price_type_list;

        [ColumnAttribute(Upgrade = true)]
        public string up_time_list;
        [ColumnAttribute(Upgrade = true)]
        public string quick_price_list;
        [ColumnAttribute(Upgrade = true)]
        public string quick_price_type_list;

        [ColumnAttribute(Upgrade = true)]
        public string sound;
        [ColumnAttribute(Upgrade = true)]
        public string model_id;
        [ColumnAttribute(Upgrade = true)]
        public string icon_id;
        [ColumnAttribute(Upgrade = true)]
        public string fire_id1;
        [ColumnAttribute(Upgrade = true)]
        public string fire_id2;
        [ColumnAttribute(Upgrade = true)]
        public string download_url;

        public bool isSpecialSale;
        public bool isSpecialSaled;

        [ColumnAttribute(Ignore = true)]
        public int currentCart;
        /// <summary>
        /// Current upgrade level of the damage part; dmgList is read at this index. It, criLevel,
        /// rldLevel and accLevel are not assigned anywhere in this class, and every reader clamps
        /// them, so out-of-range values read the first or last entry instead of throwing.
        /// </summary>
        public int dmgLevel;
        [ColumnAttribute(Ignore = true)]
        public int[] dmgList;
        [ColumnAttribute(Ignore = true)]
        public int[] dmgExtraList;
        [ColumnAttribute(Ignore = true)]
        public int[] maxDmgList;
        public int criLevel;
        [ColumnAttribute(Ignore = true)]
        public float[] criList;
        public int rldLevel;
        [ColumnAttribute(Ignore = true)]
        public float[] rldList;
        public int accLevel;
        [ColumnAttribute(Ignore = true)]
        public int[] accList;
        [ColumnAttribute(Ignore = true)]
        public int[] upPriceList;
        [ColumnAttribute(Ignore = true)]
        public string[] upPriceTypeList;
        [ColumnAttribute(Ignore = true)]
        public int[] part1UpPriceList;
        [ColumnAttribute(Ignore = true)]
        public string[] part1UpPriceTypeList;
        [ColumnAttribute(Ignore = true)]
        public int[] part1UpOptionPriceList;
        [ColumnAttribute(Ignore = true)]
        public string[] part1UpOptionPriceTypeList;
        [ColumnAttribute(Ignore = true)]
        public int[] part2UpPriceList;
        [ColumnAttribute(Ignore = true)]
        public string[] part2UpPriceTypeList;
        [ColumnAttribute(Ignore = true)]
        public int[] part2UpOptionPriceList;
        [ColumnAttribute(Ignore = true)]
        public string[] part2UpOptionPriceTypeList;
        [ColumnAttribute(Ignore = true)]
        public int[] part3UpPriceList;
        [ColumnAttribute(Ignore = true)]
        public string[] part3UpPriceTypeList;
        [ColumnAttribute(Ignore = true)]
        public int[] part3UpOptionPriceList;
        [ColumnAttribute(Ignore = true)]
        public string[] part3UpOptionPriceTypeList;
        [ColumnAttribute(Ignore = true)]
        public int[] part4UpPriceList;
        [ColumnAttribute(Ignore = true)]
        public string[] part4UpPriceTypeList;
        [ColumnAttribute(Ignore = true)]
        public int[] part4UpOptionPriceList;
        [ColumnAttribute(Ignore = true)]
        public string[] part4UpOptionPriceTypeList;
        [ColumnAttribute(Ignore = true)]
        public int[] upTimeList;
        [ColumnAttribute(Ignore = true)]
        public int[] quickPriceList;
        [ColumnAttribute(Ignore = true)]
        public string[] quickPriceTypeList;


        public WeaponInfo()
        {
        }

        /// <summary>
        /// Two infos are equal when their ID strings are equal; the other fields are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.ID.Equals(((WeaponInfo)obj).ID);
        }

        /// <summary>
        /// Key exposed through IDataItem&lt;string&gt;; reading and writing it goes straight to ID.
        /// </summary>
        [ColumnAttribute(Ignore = true)]
        public virtual string DataId
        {
            get
            {
                return this.ID;
            }
            set
            {
                ID = value;
            }
        }



        public virtual void Init()
        {
            // Each list column becomes an array of the same length as its comma-separated entries.
            // A null or empty column becomes a null array, and any later member that reads that
            // array's Length then throws, so every list column this weapon is queried for must be
            // filled.
            dmgList = ConvertStrToInts(dmg_list);
            dmgExtraList = ConvertStrToInts(dmg_extra_list);
            criList = ConvertStrToFloats(cri_list);
            rldList = ConvertStrToFloats(rld_list);
            accList = ConvertStrToInts(acc_list);
            upPriceList = ConvertStrToInts(up_price_list);
            upPriceTypeList = ConvertStrToStrs(up_price_type_list);
            upTimeList = ConvertStrToInts(up_time_list);
            quickPriceList = ConvertStrToInts(quick_price_list);
            quickPriceTypeList = ConvertStrToStrs(quick_price_type_list);

            // The part1 to part4 lists back PART_ATT, PART_CRI, PART_RLD and PART_ACC, in that
            // order, in the price getters below.
            part1UpPriceList = ConvertStrToInts(part1_up_price_list);
            part1UpPriceTypeList = ConvertStrToStrs(part1_up_price_type_list);
            part1UpOptionPriceList = ConvertStrToInts(part1_up_option_price_list);
            part1UpOptionPriceTypeList = ConvertStrToStrs(part1_up_option_price_type_list);

            part2UpPriceList = ConvertStrToInts(part2_up_price_list);
            part2UpPriceTypeList = ConvertStrToStrs(part2_up_price_type_list);
            part2UpOptionPriceList = ConvertStrToInts(part2_up_option_price_list);
            part2UpOptionPriceTypeList = ConvertStrToStrs(part2_up_option_price_type_list);

            part3UpPriceList = ConvertStrToInts(part3_up_price_list);
            part3UpPriceTypeList = ConvertStrToStrs(part3_up_price_type_list);
            part3UpOptionPriceList = ConvertStrToInts(part3_up_option_price_list);
            part3UpOptionPriceTypeList = ConvertStrToStrs(part3_up_option_price_type_list);

            part4UpPriceList = ConvertStrToInts(part4_up_price_list);
            part4UpPriceTypeList = ConvertStrToStrs(part4_up_price_type_list);
            part4UpOptionPriceList = ConvertStrToInts(part4_up_option_price_list);
            part4UpOptionPriceTypeList = ConvertStrToStrs(part4_up_option_price_type_list);
        }

        private string[] ConvertStrToStrs(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            // Keeps every segment, empty ones included: "Gold,,Gem" gives ["Gold", "", "Gem"].
            return Array.ConvertAll(str.Split(new char[] { ',' }), s => { return s; });
        }

        private int[] ConvertStrToInts(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            // An empty segment becomes 0, and a segment with a dot keeps only the text before the
            // first dot, so "10,,12.7" gives [10, 0, 12] and "-3.9" gives -3. A segment that is
            // not a number makes int.Parse throw FormatException, which aborts Init.
            return Array.ConvertAll(str.Split(new char[] { ',' }), s => { if (string.IsNullOrEmpty(s)) return 0; if(s.Contains(".")) return int.Parse(s.Split(new char[] { '.' })[0]); return  int.Parse(s); });
        }
        private float[] ConvertStrToFloats(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            // Parsing uses the invariant culture, so '.' is the decimal mark on every device
            // locale: "0.5,,1.25" gives [0.5, 0, 1.25].
            return Array.ConvertAll(str.Split(new char[] { ',' }), s => { if (string.IsNullOrEmpty(s)) return 0f; return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); });
        }

        [ColumnAttribute(Ignore = true)]
        public string  ItemId
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        [ColumnAttribute(Ignore = true)]
        public int Count
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        [ColumnAttribute(Ignore = true)]
        public int power { get{
                // Power grows linearly with the sum of the four levels. For example, power_init
                // 100, levels summing to 3 and power_up_percent 0.1 give 100 * 1.3 + 0.01 =
                // 130.01, cast to 130. The added 0.01 keeps a float product that lands just under
                // a whole number from being truncated one lower.
                return (int)(power_init * (1 + (dmgLevel + criLevel + rldLevel + accLevel) * power_up_percent)+0.01f);
            } }

        [ColumnAttribute(Ignore = true)]
        public int powerMax
        {
            get
            {
                // Each list's Length - 1 is the top level of that part, so the four lengths minus
                // 4 is the sum of the top levels. For example, four lists of 5 entries give 16,
                // and with power_init 100 and power_up_percent 0.1 that is 100 * (1 + 1.6) = 260.
                return (int)(power_init * (1 + (dmgList.Length + criList.Length + rldList.Length + accList.Length - 4) * power_up_percent));
            }
        }

        [ColumnAttribute(Ignore = true)]
        public int dmg { get {
                // Base damage comes from dmgList at the damage level, plus one dmgExtraList entry
                // for each of the other three levels, each clamped. For example, dmgList [10, 20,
                // 30], dmgExtraList [0, 2, 4] and levels att 1, cri 2, rld 0, acc 5 give 20 + 4 +
                // 0 + 4 = 28.
                return dmgList[Mathf.Min(dmgList.Length - 1, Mathf.Max(0, dmgLevel))] +

                    dmgExtraList[Mathf.Min(dmgExtraList.Length - 1, Mathf.Max(0, criLevel))] +
                        dmgExtraList[Mathf.Min(dmgExtraList.Length - 1, Mathf.Max(0, rldLevel))] +
                            dmgExtraList[Mathf.Min(dmgExtraList.Length - 1, Mathf.Max(0, accLevel))];
            } }
        [ColumnAttribute(Ignore = true)]
        public int dmgMax
        {
            get
            {
                // Sums the last dmgList entry and three copies of the last dmgExtraList entry.
                // With the lists above this gives 30 + 4 + 4 + 4 = 42.
                return dmgList[dmgList.Length - 1] +
                    dmgExtraList[dmgExtraList.Length - 1] +
                        dmgExtraList[dmgExtraList.Length - 1] +
                            dmgExtraList[dmgExtraList.Length - 1];
            }
        }
        [ColumnAttribute(Ignore = true)]
        public int dmgNext
        {
            get
            {
                // Same sum as dmg, but the damage index is one higher. Because of the clamp, a
                // weapon already at its top damage level reports dmgNext equal to dmg.
                return dmgList[Mathf.Min(dmgList.Length - 1, Mathf.Max(0, dmgLevel+1))] +

                    dmgExtraList[Mathf.Min(dmgExtraList.Length - 1, Mathf.Max(0, criLevel))] +
                        dmgExtraList[Mathf.Min(dmgExtraList.Length - 1, Mathf.Max(0, rldLevel))] +
                            dmgExtraList[Mathf.Min(dmgExtraList.Length - 1, Mathf.Max(0, accLevel))];
            }
        }

        [ColumnAttribute(Ignore = true)]
        public float cri {
            get {
                // A negative criLevel reads the first entry, and a level past the end reads the
                // last entry.
                return criList[Mathf.Min(criList.Length - 1, Mathf.Max(0, criLevel))];
            } }
        [ColumnAttribute(Ignore = true)]
        public float criMax
        {
            get
            {
                return criList[criList.Length - 1];
            }
        }
        [ColumnAttribute(Ignore = true)]
        public float criNext
        {
            get
            {
                // The next critical value; at the top level this equals cri because of the clamp.
                return criList[Mathf.Min(criList.Length - 1, Mathf.Max(0, criLevel+1))];
            }
        }
        [ColumnAttribute(Ignore = true)]
        public float rld {
            get {
                // The current reload value, clamped the same way as cri.
                return rldList[Mathf.Min(rldList.Length - 1, Mathf.Max(0, rldLevel))];
            } }
        [ColumnAttribute(Ignore = true)]
        public float rldMax
        {
            get
            {
                return rldList[rldList.Length - 1];
            }
        }
        [ColumnAttribute(Ignore = true)]
        public float rldNext
        {
            get
            {
                // The next reload value; it repeats the last entry once rldLevel reaches the end
                // of rldList.
                return rldList[Mathf.Min(rldList.Length - 1, Mathf.Max(0, rldLevel+1))];
            }
        }
        [ColumnAttribute(Ignore = true)]
        public int acc {
            get {
                // The current accuracy value from the int accList, clamped the same way as the
                // other stats.
                return accList[Mathf.Min(accList.Length - 1, Mathf.Max(0, accLevel))];
            } }
        [ColumnAttribute(Ignore = true)]
        public float accMax
        {
            get
            {
                // The last accList entry is returned as a float here, while acc and accNext return
                // int.
                return accList[accList.Length - 1];
            }
        }
        [ColumnAttribute(Ignore = true)]
        public int accNext
        {
            get
            {
                // The next accuracy value; it repeats the last entry at the top level.
                return accList[Mathf.Min(accList.Length - 1, Mathf.Max(0, accLevel + 1))];
            }
        }

        [ColumnAttribute(Ignore = true)]
        public bool isOwned
        { get {
                // Ownership is not stored on this object. It is true when the inventory entry that
                // ShooterData returns for this ID has a count of at least 1.
                return ShooterData.Instance.GetItemInfo(this.ID).count >= 1;
            } }

        [ColumnAttribute(Ignore = true)]
        public bool isEquiped
            
        {
            get
            {
                // True when this ID matches either of the two weapon slots held in GameContext.
                // IsEquiped below performs the same check.
                return Jalrinor.Cs.Singleton<GameContext>.Instance.player_weapon1 == this.ID  || Jalrinor.Cs.Singleton<GameContext>.Instance.player_weapon2 == this.ID;
            }
        }

        /// <summary>
        /// The part string selects which level and list are compared. A part can be upgraded while
        /// its level is below the last index of its list; for example, level 3 with a 4-entry list
        /// returns false. Any other part string returns false.
        /// </summary>
        public bool IsUpdatable(string part)
        {
            switch (part)
            {
                case "PART_ATT":
                    return dmgLevel < dmgList.Length - 1;
                case "PART_CRI":
                    return criLevel < criList.Length - 1;
                case "PART_RLD":
                    return rldLevel < rldList.Length - 1;
                case "PART_ACC":
                    return accLevel < accList.Length - 1;
            }
            return false;
        }
        public bool IsUpdatable()
        {
            // True when at least one of the four parts is still below its top level.
            return dmgLevel < dmgList.Length - 1 ||
                criLevel < criList.Length - 1 ||
                rldLevel < rldList.Length - 1 ||
                accLevel < accList.Length - 1;
        }



        public bool IsEquiped()
        {
            return Jalrinor.Cs.Singleton<GameContext>.Instance.player_weapon1 == this.ID || Jalrinor.Cs.Singleton<GameContext>.Instance.player_weapon2 == this.ID;
        }

        public int GetLevel(string part)
        {
            // An unrecognized part string yields 1, so the single-argument price and time getters
            // then read index 0 of the general lists.
            int ret = 1;
            switch (part)
            {
                case "PART_ATT":
                    ret = this.dmgLevel;
                    break;
                case "PART_CRI":
                    ret = this.criLevel;
                    break;
                case "PART_RLD":
                    ret = this.rldLevel;
                    break;
                case "PART_ACC":
                    ret = this.accLevel;
                    break;
            }
            return ret;
        }

        public int GetUpPrice(string part)
        {
            // The price is read at the current level. Levels are 1-based, so GetUpPrice(part,
            // level) reads index level - 1.
            int level = GetLevel(part);
            return GetUpPrice(part, level);
        }

        public string GetUpPriceType(string part)
        {
            int level = GetLevel(part);
            return GetUpPriceType(part, level);
        }

        public int GetUpOptionPrice(string part)
        {
            int level = GetLevel(part);
            return GetUpOptionPrice(part, level);
        }

        public string GetUpOptionPriceType(string part)
        {
            int level = GetLevel(part);
            return GetUpOptionPriceType(part, level);
        }

        /// <summary>
        /// Prices are indexed by level - 1 and clamped. For example, with the list [100, 200, 300],
        /// level 1 reads 100, level 0 also reads 100, and level 5 reads 300.
        /// </summary>
        public int GetUpPrice(string part, int level)
        {
            switch (part)
            {
                case "PART_ATT":
                    return part1UpPriceList[Mathf.Min(part1UpPriceList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_CRI":
                    return part2UpPriceList[Mathf.Min(part2UpPriceList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_RLD":
                    return part3UpPriceList[Mathf.Min(part3UpPriceList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_ACC":
                    return part4UpPriceList[Mathf.Min(part4UpPriceList.Length - 1, Mathf.Max(0, level - 1))];
            }
            // Any part string other than the four known ones falls back to the general
            // upPriceList.
            return upPriceList[Mathf.Min(upPriceList.Length - 1, Mathf.Max(0, level - 1))];
        }

        /// <summary>
        /// Same indexing as GetUpPrice, using the per-part option price lists.
        /// </summary>
        public int GetUpOptionPrice(string part, int level)
        {
            switch (part)
            {
                case "PART_ATT":
                    return part1UpOptionPriceList[Mathf.Min(part1UpOptionPriceList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_CRI":
                    return part2UpOptionPriceList[Mathf.Min(part2UpOptionPriceList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_RLD":
                    return part3UpOptionPriceList[Mathf.Min(part3UpOptionPriceList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_ACC":
                    return part4UpOptionPriceList[Mathf.Min(part4UpOptionPriceList.Length - 1, Mathf.Max(0, level - 1))];
            }
            // Unknown parts read upPriceList here, not a separate option list.
            return upPriceList[Mathf.Min(upPriceList.Length - 1, Mathf.Max(0, level - 1))];
        }

        /// <summary>
        /// Returns the price-type string paired with the same index as GetUpPrice, so the part and
        /// level must match the ones used for the amount.
        /// </summary>
        public string GetUpPriceType(string part, int level)
        {
            switch (part)
            {
                case "PART_ATT":
                    return part1UpPriceTypeList[Mathf.Min(part1UpPriceTypeList.Length - 1, Mathf.Max(0, level-1))];
                case "PART_CRI":
                    return part2UpPriceTypeList[Mathf.Min(part2UpPriceTypeList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_RLD":
                    return part3UpPriceTypeList[Mathf.Min(part3UpPriceTypeList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_ACC":
                    return part4UpPriceTypeList[Mathf.Min(part4UpPriceTypeList.Length - 1, Mathf.Max(0, level - 1))];
            }
            // Unknown parts read the general upPriceTypeList, matching the fallback in GetUpPrice.
            return upPriceTypeList[Mathf.Min(upPriceTypeList.Length - 1, Mathf.Max(0, level - 1))];
        }
        /// <summary>
        /// Returns the type string paired with GetUpOptionPrice at the same clamped index.
        /// </summary>
        public string GetUpOptionPriceType(string part, int level)
        {
            switch (part)
            {
                case "PART_ATT":
                    return part1UpOptionPriceTypeList[Mathf.Min(part1UpOptionPriceTypeList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_CRI":
                    return part2UpOptionPriceTypeList[Mathf.Min(part2UpOptionPriceTypeList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_RLD":
                    return part3UpOptionPriceTypeList[Mathf.Min(part3UpOptionPriceTypeList.Length - 1, Mathf.Max(0, level - 1))];
                case "PART_ACC":
                    return part4UpOptionPriceTypeList[Mathf.Min(part4UpOptionPriceTypeList.Length - 1, Mathf.Max(0, level-1))];
            }
            // Unknown parts read upPriceTypeList, matching the fallback in GetUpOptionPrice.
            return upPriceTypeList[Mathf.Min(upPriceTypeList.Length - 1, Mathf.Max(0, level - 1))];
        }

        /// <summary>
        /// Upgrade time is shared by all parts; only the level selects the entry, at index level -
        /// 1, clamped.
        /// </summary>
        public int GetUpTime(int level)
        {
            return upTimeList[Mathf.Min(upTimeList.Length - 1, Mathf.Max(0, level - 1))];
        }
        /// <summary>
        /// Uses the level of the given part, but reads the shared time list. An unknown part reads
        /// the first entry.
        /// </summary>
        public int GetUpTime(string part)
        {
            int level = GetLevel(part);
            return GetUpTime(level);
        }

        /// <summary>
        /// Shared across all parts, with the same level - 1 indexing and clamp as GetUpTime.
        /// </summary>
        public int GetQuickPrice(int level)
        {
            return quickPriceList[Mathf.Min(quickPriceList.Length - 1, Mathf.Max(0, level - 1))];
        }

        /// <summary>
        /// Looks up the part's level through GetLevel, so an unknown part reads the first entry of
        /// quickPriceList.
        /// </summary>
        public int GetQuickPrice(string part)
        {
            int level = GetLevel(part);
            return GetQuickPrice(level);
        }

        /// <summary>
        /// Type string paired with GetQuickPrice at the same clamped index.
        /// </summary>
        public string GetQuickPriceType(int level)
        {
            return quickPriceTypeList[Mathf.Min(quickPriceTypeList.Length - 1, Mathf.Max(0, level - 1))];
        }
        /// <summary>
        /// Resolves the part's level first, so the amount and type it pairs with come from the same
        /// index.
        /// </summary>
        public string GetQuickPriceType(string part)
        {
            int level = GetLevel(part);
            return GetQuickPriceType(level);
        }

        //是否显示碎片
        public bool IsShowPart()
        {
            // True only when the weapon is not owned and the price string from its ShooterData
            // entry occurs as a substring of one of the two comma-joined literals. For example, a
            // price of "Fragment4" matches the second literal.
            return !isOwned && ("Fragment1,Fragment2".Contains(ShooterData.Instance.GetItemInfo(ID).price)|| "Fragment3,Fragment4,Fragment5,Fragment6".Contains(ShooterData.Instance.GetItemInfo(ID).price));
        }

    }
}
