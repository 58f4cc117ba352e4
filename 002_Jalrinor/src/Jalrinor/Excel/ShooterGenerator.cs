/*
 * Declares the partial ShooterGenerator, a Generator subclass with an empty public constructor.
 */
using UnityEngine;

namespace Jalrinor.Excel
{
	public partial class ShooterGenerator : Jalrinor.Datas.Sqlites.Orm.Generator
	{
		/// <summary>
		/// Runs only the base Generator's parameterless constructor.
		/// </summary>
		public ShooterGenerator ()
		{
		}
	}
}
