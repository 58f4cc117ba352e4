/*
 * Row type for a purchasable bucks pack keyed by id, holding its price as text, the amount
 * granted, an icon and an adfree flag; Equals compares ids and needs a Bucks argument.
 */
using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel
{
	[Serializable]
	public class Bucks : Jalrinor.Datas.Sqlites.Orm.IDataItem<string>
	{
		[Column(IsPrimaryKey = true)]
		public string id;

		[Column(Upgrade = true)]
		public string price_dollars;

		[Column(Upgrade = true)]
		public int count;

		[Column(Upgrade = true)]
		public string icon;

		[Column(Upgrade = true)]
		public bool adfree;

		#region IDataItem interface

		[Column(Ignore = true)]
		public virtual string DataId
		{
			get { return id; }
			set { id = value; }
		}

		public override bool Equals(object obj)
		{
			var other = (Bucks)obj;
			return id.Equals(other.id);
		}

		#endregion
	}
}
