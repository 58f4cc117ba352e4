/*
 * Row type for one character's stats, two weapons, three skill ids and asset locations, keyed by
 * ID; currentHp alone lives outside the table.
 */
using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel
{
	[Serializable]
	public class CharacterInfo : Jalrinor.Datas.Sqlites.Orm.IDataItem<string>
	{
		[Column(IsPrimaryKey = true)]
		public string ID;

		[Column(Upgrade = true)]
		public string name;

		/// <summary>
		/// 敌人种类：小怪 兵长 军官 无人机 下忍 中忍 上忍
		/// </summary>
		[Column(Upgrade = true)]
		public string type;

		[Column(Upgrade = true)]
		public int level;

		[Column(Upgrade = true)]
		public int power;

		[Column(Upgrade = true)]
		public int hp;

		[Column(Upgrade = true)]
		public int atk;

		[Column(Upgrade = true)]
		public float rage;

		[Column(Upgrade = true)]
		public int exp;

		[Column(Upgrade = true)]
		public int money;

		[Column(Upgrade = true)]
		public string weapon1;

		[Column(Upgrade = true)]
		public string weapon2;

		[Column(Upgrade = true)]
		public string SkillInfo_ID_1;

		[Column(Upgrade = true)]
		public string SkillInfo_ID_2;
		[Column(Upgrade = true)]
		public string SkillInfo_ID_3;

		[Column(Upgrade = true)]
		public string mask_list;

		[Column(Upgrade = true)]
		public string icon;

		[Column(Upgrade = true)]
		public string path;
		[Column(Upgrade = true)]
		public string download_url;

		/// <summary>
		/// Kept apart from the stored hp column and never saved.
		/// </summary>
		[Column(Ignore = true)]
		public int currentHp;

		#region IDataItem interface

		[Column(Ignore = true)]
		public virtual string DataId
		{
			// DataId reads and writes ID, so setting it changes the primary key.
			get { return ID; }
			set { ID = value; }
		}

		public override bool Equals(object obj)
		{
			// Equality uses ID alone; obj must be a CharacterInfo or the cast throws.
			var other = (CharacterInfo)obj;
			return ID.Equals(other.ID);
		}

		#endregion
	}
}
