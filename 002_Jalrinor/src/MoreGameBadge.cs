/*
 * Shows the badge sprite only while setting_moregames is true. It reads the value in Awake and
 * then follows changes through a key listener that OnDestroy removes.
 */
using UnityEngine;

public class MoreGameBadge : MonoBehaviour
{
	public UISprite us;
	
	void Awake(){
		bool b = GameContext.Instance.setting_moregames;
		
		us.enabled = b;
		
		GameContext.Instance.RegisterKvListener<bool>("setting_moregames", OnChange);
	}
	
	void OnDestroy(){
		GameContext.Instance.UnregisterKvListener<bool>("setting_moregames", OnChange);
	}
	
	void OnChange(string key, bool oldValue, bool newValue, object[] messages){
		us.enabled = newValue;
	}
}
