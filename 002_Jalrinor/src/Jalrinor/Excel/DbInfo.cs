/*
 * Serializable key/value row; two rows compare equal whenever their key strings match, whatever
 * their values.
 */
using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {

	[Serializable]
	public class DbInfo {
		// 唯一标识符
		[Column(IsPrimaryKey = true)]
		public string key;
		
		// 设置的 值
		public string value;

		public override bool Equals (object obj)
		{
			if (obj != null && obj is DbInfo) {
				return key.Equals(((DbInfo)obj).key);
			}
			return false;
		}
	}
}
