/*
 * Row type for a collection recipe: four required items with their counts and the item it yields.
 * IsAvailable checks current holdings through ShooterData.
 */
using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel
{
	[Serializable]
	public class CollectionInfo : Jalrinor.Datas.Sqlites.Orm.IDataItem<string>
	{
		[Column(IsPrimaryKey = true)]
		public string id;

		[Column(Upgrade = true)]
		public string item_id;

		[Column(Upgrade = true)]
		public int item_count;

		[Column(Upgrade = true)]
		public string item_icon;

		[Column(Upgrade = true)]
		public string collection_01;

		[Column(Upgrade = true)]
		public int collection_01_count;

		[Column(Upgrade = true)]
		public string collection_02;

		[Column(Upgrade = true)]
		public int collection_02_count;

		[Column(Upgrade = true)]
		public string collection_03;

		[Column(Upgrade = true)]
		public int collection_03_count;

		[Column(Upgrade = true)]
		public string collection_04;

		[Column(Upgrade = true)]
		public int collection_04_count;

		#region IDataItem interface

		[Column(Ignore = true)]
		public virtual string DataId
		{
			get { return id; }
			set { id = value; }
		}

		public override bool Equals(object obj)
		{
			var other = (CollectionInfo)obj;
			return id.Equals(other.id);
		}

		#endregion

		public bool IsAvailable()
		{
			// Each collection_0N id must resolve to an item info, because the counts are read
			// without a null check.
			var item_1 = ShooterData.Instance.GetItemInfo(collection_01);
			var item_2 = ShooterData.Instance.GetItemInfo(collection_02);
			var item_3 = ShooterData.Instance.GetItemInfo(collection_03);
			var item_4 = ShooterData.Instance.GetItemInfo(collection_04);

			// All four must meet their counts: holding 2 of collection_01 against
			// collection_01_count 3 gives false whatever the others hold.
			return item_1.count >= collection_01_count && item_2.count >= collection_02_count &&
			       item_3.count >= collection_03_count && item_4.count >= collection_04_count;
		}
	}
}
