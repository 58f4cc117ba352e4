/*
 * Base for on-screen tags: setting Enabled stores the flag and calls CheckEnabled, and Update
 * refreshes position and info only while enabled.
 */
using UnityEngine;

public abstract class AbsUITag 
{
	protected bool _enabled;
	public virtual bool Enabled
	{
		get
		{
			return _enabled;
		}
		set
		{
			_enabled = value;
			CheckEnabled();
		}
	}
	
	public virtual void Update() 
	{
		if (_enabled)
		{
			UpdatePosition();
			UpdateInfo();
		}
	}
	
	public abstract void UpdatePosition();
	public abstract void UpdateInfo();
	public abstract void CheckEnabled();
	public abstract void OnDestroy();
}
