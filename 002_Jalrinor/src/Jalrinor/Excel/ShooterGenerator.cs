using UnityEngine;
using Jalrinor.Files.Ast;
using Jalrinor.Files.Sheets;
using Jalrinor.Files.Sheets.Meta;

namespace Jalrinor.Excel
{
	public partial class ShooterGenerator : Jalrinor.Datas.Sqlites.Orm.Generator
	{
		public ShooterGenerator ()
		{
		}
	}
}
