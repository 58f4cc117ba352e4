/*
 * Extends the teammate tag with a scan phase and a target frame. Enabling a scannable tag runs a
 * scan bar tween from its current fill up to 1. A delayed callback then raises onPreScanned,
 * clears isScannable and re-enables the tag as a plain one. Enabling any tag first switches off
 * the previously enabled tag, held in the static oldEnabledTag, if that tag is still scannable.
 * Plain tags stay visible only for enabledTime seconds, counted down in Update, so callers must
 * keep setting Enabled = true to keep them shown.
 */
using System;
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.Cs;

/**
 * 敌人头顶信息
 */
public class EnemyTag : TeammateTag 
{
	public AbsCombatantController acc;
	
	public bool isScannable;//可进行扫描
	public UISprite scanning;//扫描进度
	public UISprite scanningBg;
	public UILabel scanningTxt;
	public TweenProgress scanningProgress;
	
	public bool isShowTagetTag;
	public UISprite target;//目标框取决于野兽上的AICenter的Tag
	
	public UISprite loadBg;
	public UISprite loadProgress;
	public UILabel loadTime;
	
	/// <summary>
	/// Seconds a plain tag stays up after each Enabled = true; also the scan length on low system
	/// level.
	/// </summary>
	private const float ENABLED_TIME = 0.1f;
	/// <summary>
	/// Countdown in seconds, reduced by the game delta in each Update; TNT sets 99999 so it in
	/// effect never runs out.
	/// </summary>
	public float enabledTime;
	
	/// <summary>
	/// Raised when a scan completes, before the tag switches to its plain visible state.
	/// </summary>
	public event Action<EnemyTag> onPreScanned;
	
	private AIInfo aiInfo;
	
	public EnemyTag(AbsCombatantController acc, Camera camera, Transform worldTrans, GameObject go, CharacterInfo characterInfo, AIInfo aiInfo, bool isScannable, bool isShowTagetTag) : base(acc, camera, worldTrans, go, characterInfo)
	{
		this.acc = acc;
		this.aiInfo = aiInfo;
		this.isScannable = isScannable;
		
		scanning = go.transform.Find("scanning_progress").GetComponent<UISprite>();
		scanningBg = go.transform.Find("scanning_progress_bg").GetComponent<UISprite>();
		scanningTxt = go.transform.Find("scanning_progress_txt").GetComponent<UILabel>();
		scanningProgress = go.transform.Find("scanning_progress").GetComponent<TweenProgress>();
		
		target = go.transform.Find("enemy_info_02_enemytarget01").GetComponent<UISprite>();
		this.isShowTagetTag = isShowTagetTag;
		
		loadBg = go.transform.Find("load_bg").GetComponent<UISprite>();
		loadProgress = go.transform.Find("load_progress").GetComponent<UISprite>();
		loadTime = go.transform.Find("load_time").GetComponent<UILabel>();
		
		
		// The frame sprite depends on whether the AI tag string contains "Target"; Reset repeats
		// this choice.
		if (isShowTagetTag)
		{
			if (aiInfo.tag.Contains("Target"))
			{
				target.spriteName = "target_01";
			}
			else
			{
				target.spriteName = "target_02";
			}
		}
		scanningProgress.from = 0f;
		scanningProgress.to = 1f;
		// A scan lasts 2 seconds on high system level, otherwise ENABLED_TIME.
		if (SysInfoManager.IsSysLevelHigh)
		{
			scanningProgress.duration = 2f;
		}
		else
		{
			scanningProgress.duration = ENABLED_TIME;
		}
		
		scanning.fillAmount = 0f;
		
		enemyName.text = characterInfo.name;
		NGUIRes.SetIcon(enemyIcon, characterInfo.icon);
	}
	
	/// <summary>
	/// Re-applies the frame sprite, name and icon from the current aiInfo and characterInfo fields.
	/// </summary>
	public void Reset()
	{
		if (isShowTagetTag)
		{
			if (aiInfo.tag.Contains("Target"))
			{
				target.spriteName = "target_01";
			}
			else
			{
				target.spriteName = "target_02";
			}
		}
		
		enemyName.text = characterInfo.name;
		NGUIRes.SetIcon(enemyIcon, characterInfo.icon);
	}
	
	public override bool Enabled 
	{
		get
		{
			return _enabled;
		}
		set
		{
			// Hostage tags ignore Enabled entirely and keep whatever state the constructor's
			// CheckEnabled left them in.
			if ("Hostage".Equals(this.characterInfo.type))
			{
				return;
			}
			// TNT applies only true and ignores false, so the expiry in Update cannot hide it.
			if ("TNT".Equals(this.characterInfo.type))
			{
				if (value)
				{
					_enabled = value;
					CheckEnabled();
					if (_enabled)
					{
						enabledTime = 99999f;
						Update();
					}
				}
				return;
			}
			
			if (oldEnabledTag != null && oldEnabledTag != this && oldEnabledTag.isScannable)
			{
				oldEnabledTag.Enabled = false;
			}
			
			oldEnabledTag = this;
			
			if (isScannable && value)
			{
				if (uiPanel != null)
				{
					if (uiPanel.alpha < 1f)
					{
						uiPanel.alpha = 1f;
					}
					if (uiPanel.enabled == false)
					{
						uiPanel.enabled = true;
					}
					if (uiPanel.gameObject.active == false)
					{
						uiPanel.gameObject.SetActiveRecursively(true);
					}
				}

				if (uiWidget != null)
				{
					if (uiWidget.gameObject.active != value)
					{
						uiWidget.gameObject.SetActiveRecursively(value);
					}
					uiWidget.enabled = value;
				}
				
				// A scan starts only if none is running; the tween resumes from the current fill,
				// so a cancelled scan continues rather than restarting from zero.
				if (scanning.enabled == false)
				{
					scanning.enabled = true;
					scanningBg.enabled = true;
					scanningTxt.enabled = true;
					
					scanningProgress.from = scanning.fillAmount;
					scanningProgress.ResetToBeginning();
					scanningProgress.enabled = true;
					
					// The callback acts only if the scan bar is still on, so a scan cancelled by
					// Enabled = false does nothing. isScannable is cleared before Enabled = true
					// so the recursive set takes the plain branch and starts the countdown.
					SingletonScript<Handler>.Instance.HandleDelay(message =>
					{
						if (scanning.enabled)
						{
							if (onPreScanned != null)
							{
								onPreScanned(this);
							}
							
							isScannable = false;
							Enabled = true;
							
							scanning.enabled = false;
							scanningBg.enabled = false;
							scanningProgress.enabled = false;
							scanningTxt.enabled = false;
						}
					}, scanningProgress.duration);
				}
			}
			else if (isScannable && !value)
			{
				if (scanning != null && scanning.enabled)
				{
					scanning.enabled = false;
					scanningBg.enabled = false;
					scanningProgress.enabled = false;
					scanningTxt.enabled = false;
				}
				// Cancelling hides the scan widgets but leaves their fill for the next attempt.
				_enabled = value;
				CheckEnabled();
			}
			else
			{
				_enabled = value;
				CheckEnabled();
				if (_enabled)
				{
					// Each Enabled = true restarts the short countdown and refreshes the tag at
					// once.
					enabledTime = ENABLED_TIME;
					Update();
				}
			}
		}
	}
	
	public override void Update()
	{
		// Counts down first; base Update then runs only while the panel or widget component is on.
		enabledTime -= GameManager.Instance.DeltaTime;
		if (enabledTime < 0 && Enabled)
		{
			Enabled = false;
		}
		
		base.Update();
	}
	
	public override void UpdateInfo()
	{
		base.UpdateInfo();
	}
	
	/// <summary>
	/// Also toggles the target frame when that frame is in use.
	/// </summary>
	public override void SetUI(bool enabled)
	{
		base.SetUI(enabled);
		if (isShowTagetTag)
		{
			if (target.enabled != enabled)
			{
				target.enabled = enabled;
			}
		}
	}
	
	/// <summary>
	/// Shared by all EnemyTag instances.
	/// </summary>
	static EnemyTag oldEnabledTag;
}
