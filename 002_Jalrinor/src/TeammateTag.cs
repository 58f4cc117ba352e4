/*
 * Floating info tag over a world object. The constructor takes anchor, panel, widget and tween
 * from the given GameObject and labels and sprites from named children, then applies the initial
 * false _enabled through CheckEnabled. Showing turns everything on at once. Hiding plays the alpha
 * tween and turns the UI off only when OnTweenFinished fires. Update repositions the tag and
 * refreshes HP only while the panel or widget component is on.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.Cs;

public class TeammateTag : AbsUITag 
{
	public AbsCombatantController acc;
	public Camera camera;
	public Transform worldTrans;
	public GameObject go;
	
	protected Vector2 screenPoint;
	protected Vector2 relativeOffset = Vector2.zero;
	/// <summary>
	/// Added to the normalized screen y, so 0.07 lifts the tag by 7% of screen height.
	/// </summary>
	public float yOffset = 0.07f;
	
	public TweenAlpha tweenAlpha;
	public UIAnchor uiAnchor;
	public UIPanel uiPanel;
	public UIWidget uiWidget;
	
	public UILabel enemyName;
	public UILabel enemyLvl;
	public UISprite enemyHp;
	public UISprite enemyIcon;
	public UISprite enemyBg;
	
	public CharacterInfo characterInfo;
	
	public TeammateTag(AbsCombatantController acc, Camera camera, Transform worldTrans, GameObject go, CharacterInfo characterInfo)
	{
		this.acc = acc;
		this.camera = camera;
		this.worldTrans = worldTrans;
		this.go = go;
		this.characterInfo = characterInfo;
		
		tweenAlpha = go.GetComponent<TweenAlpha>();
		uiAnchor = go.GetComponent<UIAnchor>();
		uiPanel = go.GetComponent<UIPanel>();
		uiWidget = go.GetComponent<UIWidget>();
		
		enemyName = go.transform.Find("enemy_info_02_enemyname01").GetComponent<UILabel>();
		enemyLvl = go.transform.Find("enemy_info_02_enemyname01").GetComponent<UILabel>();//很抱歉，这是写错了
		enemyHp = go.transform.Find("enemy_info_02_enemyhealth01").GetComponent<UISprite>();
		enemyIcon = go.transform.Find("enemy_info_02_enemyiteam01").GetComponent<UISprite>();
		enemyBg = go.transform.Find("enemy_info_02_enemyinfobg01").GetComponent<UISprite>();
		
		if (this.tweenAlpha != null)
		{
			EventDelegate.Add(this.tweenAlpha.onFinished, OnTweenFinished);
		}
		
		CheckEnabled();
	}
	
	public override bool Enabled 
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
	
	public override void UpdatePosition()
	{
		// Falls back to the main camera when none was given or it has been destroyed.
		if (camera == null)
		{
			camera = Camera.main;
		}
		
		// The tag follows its target only on high system level; otherwise the anchor keeps its
		// last offset.
		if (SysInfoManager.IsSysLevelHigh)
		{
			// E.g. a point at (480, 270) on a 960x540 screen gives (0.5, 0.5), then y becomes
			// 0.57.
			screenPoint = camera.WorldToScreenPoint(worldTrans.position);
			relativeOffset.x = screenPoint.x / Screen.width;
			relativeOffset.y = screenPoint.y / Screen.height;
			
			relativeOffset.y += yOffset;
			
			uiAnchor.relativeOffset = relativeOffset;
		}
	}
	
	public override void UpdateInfo()
	{
		enemyHp.fillAmount = characterInfo.currentHp * 1f / (acc.Get<int>("HP") == 0 ? 1 : acc.Get<int>("HP"));
	}
	
	public override void CheckEnabled() 
	{
		if (go != null)
		{
			if (tweenAlpha != null)
			{
				// Showing stops any running fade; SetUI(true) also resets the panel alpha to 1.
				if (_enabled)
				{
					SetUI(true);
					tweenAlpha.enabled = false;
				}
				else
				{
					// Hiding restarts the fade from its start; without a tween the UI is hidden at
					// once.
					tweenAlpha.ResetToBeginning();
					tweenAlpha.enabled = true;
					tweenAlpha.PlayForward();
				}
			}
			else
			{
				SetUI(_enabled);
			}
		}
	}
	
	public virtual void SetUI(bool enabled)
	{
		// Only components whose state differs are changed.
		if (go.active != enabled)
		{
			go.SetActiveRecursively(enabled);
		}
		if (uiPanel != null)
		{
			// Alpha is forced back to 1 on both show and hide, so the next show does not start
			// faded.
			if (uiPanel.alpha < 1f)
			{
				uiPanel.alpha = 1f;
			}
			if (uiPanel.enabled != enabled)
			{
				uiPanel.enabled = enabled;
			}
		}
		
		if (enemyName != null && enemyName.enabled != enabled)
		{
			enemyName.enabled = enabled;
		}
		
		if (enemyLvl != null && enemyLvl.enabled != enabled)
		{
			enemyLvl.enabled = enabled;
		}
		
		if (enemyHp != null && enemyHp.enabled != enabled)
		{
			enemyHp.enabled = enabled;
		}
		
		if (enemyIcon != null && enemyIcon.enabled != enabled)
		{
			enemyIcon.enabled = enabled;
		}
		
		if (enemyBg != null && enemyBg.enabled != enabled)
		{
			enemyBg.enabled = enabled;
		}
	}
	
	protected void OnTweenFinished()
	{
		SetUI(false);
	}
	
	public override void Update() 
	{
		// Keyed on component state rather than _enabled, so a tag that is fading out still tracks
		// its target until the fade ends.
		if ((uiPanel != null && uiPanel.enabled) || (uiWidget != null && uiWidget.enabled))
		{
			UpdatePosition();
			UpdateInfo();
		}
	}
	
	/// <summary>
	/// Starts the fade through Enabled, then deactivates the object at once.
	/// </summary>
	public override void OnDestroy()
	{
		Enabled = false;
		
		if (go != null)
		{
			go.SetActiveRecursively(false);
		}
	}
}
