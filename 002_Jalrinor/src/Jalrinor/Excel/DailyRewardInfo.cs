/*
 * Row type for one daily reward entry, keyed by id, with display text, two icons and the reward id
 * and count to grant.
 */
using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel
{
	[Serializable]
	public class DailyRewardInfo : Jalrinor.Datas.Sqlites.Orm.IDataItem<string>
	{
		[Column(IsPrimaryKey = true)]
		public string id;

		[Column(Upgrade = true)]
		public string name;

		[Column(Upgrade = true)]
		public string description;

		[Column(Upgrade = true)]
		public string icon;

		[Column(Upgrade = true)]
		public string icon2;

		/// <summary>
		/// 此处的 reward_id bucks | money
		/// </summary>
		[Column(Upgrade = true)]
		public string reward_id;

		[Column(Upgrade = true)]
		public int reward_count;

		#region IDataItem interface

		[Column(Ignore = true)]
		public virtual string DataId
		{
			get { return id; }
			set { id = value; }
		}

		public override bool Equals(object obj)
		{
			// Equality uses id alone; obj must be a DailyRewardInfo or the cast throws.
			var other = (DailyRewardInfo) obj;
			return id.Equals(other.id);
		}
	}

	#endregion
}
