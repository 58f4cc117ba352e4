/*
 * A list adapter that re-lays out its UITable after each base Reset.
 */
using UnityEngine;
using Jalrinor.UI;

public abstract class AbsUITableListAdapter< T > : AbsListAdapter< T >
{
	public UITable uiTable;
	
	public override void Reset ()
	{
		base.Reset ();
		uiTable.Reposition ();
	}
}
