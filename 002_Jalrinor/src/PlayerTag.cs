/*
 * Drives the player's fixed HUD instead of a floating tag. Its widgets are found by name through
 * GameObjectPool, so those objects must exist when it is built. UpdateInfo, run by the base Update
 * while enabled, writes the HP text and bar, moves a trailing bar after it, switches the low-HP
 * warning below 20%, and ticks the nested Combo display. CheckEnabled toggles only the HP bar
 * sprite.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.Cs;

public class PlayerTag : AbsUITag 
{
	public AbsCombatantController acc;
	public CharacterInfo characterInfo;
	
	public UILabel playerHpLabel;
	public UISprite playerHp;
	public UISprite playerHpTmp;
	
	//Low Hp
	public UIWidget lowHpWidget;
	public UITweener lowHpTween;
	public UITweener health;
	
	public Combo combo;
	
	public PlayerTag(AbsCombatantController acc, CharacterInfo characterInfo)
	{
		this.acc = acc;
		this.characterInfo = characterInfo;
		
		playerHpLabel = GameObjectPool.Instance.FindComponent<UILabel>("war_01_healthnub01");
		playerHp = GameObjectPool.Instance.FindComponent<UISprite>("war_01_health_01");
		playerHpTmp = GameObjectPool.Instance.FindComponent<UISprite>("war_01_health_03");
		combo = new Combo();
		lowHpWidget = GameObjectPool.Instance.FindComponent<UISprite>("blood_low");
		lowHpTween = GameObjectPool.Instance.FindComponent<UITweener>("blood_low");
		health = GameObjectPool.Instance.FindComponent<UITweener>("war_01_item_01");
	}
	
	/// <summary>
	/// Empty, because the HUD does not follow a world point.
	/// </summary>
	public override void UpdatePosition () {}
	
	public override void UpdateInfo()
	{
		// The label clamps negative HP to 0.
		playerHpLabel.text = Mathf.Max(0, characterInfo.currentHp).ToString();
		
		// The fill is currentHp / HP, with an HP of 0 treated as 1; e.g. 30 of 120 gives 0.25.
		playerHp.fillAmount = characterInfo.currentHp * 1f / (acc.Get<int>("HP") == 0 ? 1 : acc.Get<int>("HP"));
		// The trailing bar closes 5% of the remaining gap per call; after a drop from 1.0 to 0.5
		// it reads 0.975, then 0.95125, so its speed depends on frame rate.
		playerHpTmp.fillAmount = Mathf.Lerp(playerHpTmp.fillAmount, playerHp.fillAmount, 0.05f);
		
		//Low hp
		if (playerHp.fillAmount < 0.2f)
		{
			// Below 20% (e.g. 23 of 120 = 0.19) the warning overlay and its tween are switched on;
			// the checks only flip components that differ.
			if (!lowHpWidget.enabled)
			{
				lowHpWidget.enabled = true;
			}
			if (!lowHpTween.enabled)
			{
				lowHpTween.enabled = true;
			}
			
			// On high system level the heartbeat sound is requested on each call while HP is low,
			// but only in the GameStart or GameContinue state.
			if (SysInfoManager.IsSysLevelHigh)
			{
				if (GameManager.Instance.currentEvent == GameEvent.GameEventType.GameContinue
				|| GameManager.Instance.currentEvent == GameEvent.GameEventType.GameStart)
				{
					ShooterSoundManager.Instance.PlayEffect("fx_heart", false);
				}
			}
			
			// The health tween is restarted only when it is off, so it plays once each time HP
			// enters the low range.
			if (!health.enabled)
			{
				health.ResetToBeginning();
				health.enabled = true;
			}
		}
		else
		{
			if (lowHpWidget.enabled)
			{
				lowHpWidget.enabled = false;
			}
			if (lowHpTween.enabled)
			{
				lowHpTween.enabled = false;
			}
			// On high system level the stop call is issued on every call while HP is above the
			// threshold.
			if (SysInfoManager.IsSysLevelHigh)
			{
				ShooterSoundManager.Instance.StopEffect("fx_heart");
			}
			
			if (health.enabled)
			{
				health.enabled = false;
			}
		}
		
		// Combo is ticked only from here, so its display freezes while this tag is disabled.
		combo.Update();
	}
	
	public override void CheckEnabled()
	{
		playerHp.enabled = _enabled;
	}
	
	public override void OnDestroy () {}
	
	/// <summary>
	/// Combo counter, timer bar and the burst art (two circles, two wings, six pips with
	/// backgrounds), all found by name.
	/// </summary>
	public class Combo
	{
		public UILabel playerComboCount;
		public UISprite playerComboTime;
		public UISprite playerComboImg;
		
		public UISprite comboBg1;
		public UISprite comboBg2;
		public UISprite comboWing1;
		public UISprite comboWing2;
		public UISprite combo1;
		public UISprite combo1bg;
		public UISprite combo2;
		public UISprite combo2bg;
		public UISprite combo3;
		public UISprite combo3bg;
		public UISprite combo4;
		public UISprite combo4bg;
		public UISprite combo5;
		public UISprite combo5bg;
		public UISprite combo6;
		public UISprite combo6bg;
		
		public Combo()
		{
			playerComboCount = GameObjectPool.Instance.FindComponent<UILabel>("combo_01_combotxt01");
			playerComboTime = GameObjectPool.Instance.FindComponent<UISprite>("combo_01_comboload01");
			playerComboImg = GameObjectPool.Instance.FindComponent<UISprite>("combo_01_combo02");
			
			comboBg1 = GameObjectPool.Instance.FindComponent<UISprite>("circle_01");
			comboBg2 = GameObjectPool.Instance.FindComponent<UISprite>("circle_02");
			comboWing1 = GameObjectPool.Instance.FindComponent<UISprite>("wing_01");
			comboWing2 = GameObjectPool.Instance.FindComponent<UISprite>("wing_02");
			combo1 = GameObjectPool.Instance.FindComponent<UISprite>("combo_01");
			combo1bg = GameObjectPool.Instance.FindComponent<UISprite>("combo_01bg");
			combo2 = GameObjectPool.Instance.FindComponent<UISprite>("combo_02");
			combo2bg = GameObjectPool.Instance.FindComponent<UISprite>("combo_02bg");
			combo3 = GameObjectPool.Instance.FindComponent<UISprite>("combo_03");
			combo3bg = GameObjectPool.Instance.FindComponent<UISprite>("combo_03bg");
			combo4 = GameObjectPool.Instance.FindComponent<UISprite>("combo_04");
			combo4bg = GameObjectPool.Instance.FindComponent<UISprite>("combo_04bg");
			combo5 = GameObjectPool.Instance.FindComponent<UISprite>("combo_05");
			combo5bg = GameObjectPool.Instance.FindComponent<UISprite>("combo_05bg");
			combo6 = GameObjectPool.Instance.FindComponent<UISprite>("combo_06");
			combo6bg = GameObjectPool.Instance.FindComponent<UISprite>("combo_06bg");
		}
		
		public void Update()
		{
			playerComboCount.text = "" + Singleton<GameContext>.Instance.og_combo_count;//当前连击数
			// Fill is the time left over the full window; e.g. 1.5 of 3 seconds gives 0.5.
			playerComboTime.fillAmount = Singleton<GameContext>.Instance.tmp_combo_time_current / Singleton<GameContext>.Instance.tmp_combo_time_once;//当前连击剩余时间
			
			// Counter, timer and image show only while there is both time left and a count above
			// zero.
			if (playerComboTime.fillAmount > 0 && Singleton<GameContext>.Instance.og_combo_count > 0)
			{
				playerComboCount.enabled = true;
				playerComboTime.enabled = true;
				playerComboImg.enabled = true;
			}
			else
			{
				playerComboCount.enabled = false;
				playerComboTime.enabled = false;
				playerComboImg.enabled = false;
			}
		}
		
		/// <summary>
		/// Restarts the "new_combo" fade, shows both circles and all six pip backgrounds, lights
		/// pips 1 up to the count and the wings from 4 on; e.g. a count of 4 lights pips 1 to 4
		/// plus both wings.
		/// </summary>
		public void ComboTrigger()
		{
			TweenAlpha tweenAlpha = GameObjectPool.Instance.FindComponent<TweenAlpha>("new_combo");
			tweenAlpha.ResetToBeginning();
			tweenAlpha.enabled = true;
			comboBg1.enabled = true;
			comboBg2.enabled = true;
			comboWing1.enabled = Singleton<GameContext>.Instance.og_combo_count >= 4;
			comboWing2.enabled = Singleton<GameContext>.Instance.og_combo_count >= 4;
			combo1.enabled = Singleton<GameContext>.Instance.og_combo_count >= 1;
			combo1bg.enabled = true;
			combo2.enabled = Singleton<GameContext>.Instance.og_combo_count >= 2;
			combo2bg.enabled = true;
			combo3.enabled = Singleton<GameContext>.Instance.og_combo_count >= 3;
			combo3bg.enabled = true;
			combo4.enabled = Singleton<GameContext>.Instance.og_combo_count >= 4;
			combo4bg.enabled = true;
			combo5.enabled = Singleton<GameContext>.Instance.og_combo_count >= 5;
			combo5bg.enabled = true;
			combo6.enabled = Singleton<GameContext>.Instance.og_combo_count >= 6;
			combo6bg.enabled = true;
			
			// After 1.5 s the whole panel's alpha is set to 0; each trigger starts its own timer,
			// so an earlier trigger's timer can hide a later burst early.
			SingletonScript<Handler>.Instance.HandleDelay(message => 
			{
				GameObjectPool.Instance.FindComponent<UIPanel>("new_combo").alpha = 0;
			}, 1.5f);
		}
	}
}
