/*
 * Configures this soldier's legacy clips by name once, on Awake, when `set` is true. Continuous
 * poses such as idles, runs, shooting and reloading loop. Hit reactions, fire clips and some
 * transitions play once, while side changes, leg changes, throws, RPG shots and deaths hold their
 * last frame with ClampForever. Hit reactions go on layer 10 and four death clips on layer 999 so
 * they override lower layers, and mixing transforms limit hit and fire clips to the upper body.
 * Every name used must exist on the Animation, since a missing clip comes back null and the first
 * property access on it throws.
 */
using UnityEngine;

public class SoldierAnimation : CombatantAnimation
{
	/// <summary>
	/// When true, stand_fire_left and stand_fire_right are limited to the neck bone and its
	/// children.
	/// </summary>
	public bool mixingTransform = false;
    /// <summary>
    /// When false, Awake only caches the Animation and every clip keeps its existing settings.
    /// </summary>
    public bool set = true;

    public override void Awake()
    {
        // Must run first: it assigns selfAnimation, which every line below reads.
        base.Awake();
        if (this.set)
        {
            // ClampForever holds the final pose after the clip ends, so these side-change clips
            // stay in their end position until another clip replaces them.
            this.selfAnimation["crouch_change_left"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["crouch_change_right"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["crouch_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_right"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_front"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_front_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_front_right"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_shoot_left"].wrapMode = WrapMode.Loop;
            selfAnimation["crouch_shoot_right"].wrapMode = WrapMode.Loop;
            // Once stops playback when the clip reaches its end.
            selfAnimation["crouch2stand_left"].wrapMode = WrapMode.Once;
            selfAnimation["crouch2stand_right"].wrapMode = WrapMode.Once;
            selfAnimation["crouch2run_right"].wrapMode = WrapMode.ClampForever;
            selfAnimation["changeleg_left"].wrapMode = WrapMode.ClampForever;
            selfAnimation["changeleg_right"].wrapMode = WrapMode.ClampForever;
            selfAnimation["changeleg_left02"].wrapMode = WrapMode.ClampForever;
            selfAnimation["changeleg_right02"].wrapMode = WrapMode.ClampForever;
            selfAnimation["changeleg_left03"].wrapMode = WrapMode.ClampForever;
            selfAnimation["changeleg_right03"].wrapMode = WrapMode.ClampForever;
            selfAnimation["hited_idle_left"].wrapMode = WrapMode.Once;
            selfAnimation["hited_idle_right"].wrapMode = WrapMode.Once;
            selfAnimation["hited_shoot_left"].wrapMode = WrapMode.Once;
            selfAnimation["hited_shoot_right"].wrapMode = WrapMode.Once;
            selfAnimation["crouch_reload_left"].wrapMode = WrapMode.Loop;
            selfAnimation["crouch_reload_right"].wrapMode = WrapMode.Loop;
            selfAnimation["stand_reload_left"].wrapMode = WrapMode.Loop;
            selfAnimation["stand_reload_right"].wrapMode = WrapMode.Loop;
            selfAnimation["idle_01"].wrapMode = WrapMode.Loop;
            selfAnimation["idle_02"].wrapMode = WrapMode.Loop;
            selfAnimation["idle_03"].wrapMode = WrapMode.Loop;
            selfAnimation["idle_04"].wrapMode = WrapMode.Loop;
            selfAnimation["idle_05"].wrapMode = WrapMode.Loop;
            selfAnimation["idle_06"].wrapMode = WrapMode.Loop;
            selfAnimation["idle_07"].wrapMode = WrapMode.Loop;
            selfAnimation["idle_08"].wrapMode = WrapMode.Loop;
            selfAnimation["idle_09"].wrapMode = WrapMode.Loop;
            selfAnimation["run2crouch_left"].wrapMode = WrapMode.Loop;
            selfAnimation["stand_change_left"].wrapMode = WrapMode.ClampForever;
            selfAnimation["stand_change_right"].wrapMode = WrapMode.ClampForever;
            selfAnimation["stand_shoot2change_left"].wrapMode = WrapMode.Once;
            selfAnimation["stand_shoot2change_right"].wrapMode = WrapMode.Once;
            selfAnimation["stand_fire_left"].wrapMode = WrapMode.Once;
            selfAnimation["stand_fire_right"].wrapMode = WrapMode.Once;
            selfAnimation["stand_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["stand_right"].wrapMode = WrapMode.Loop;
            selfAnimation["stand_run_left"].wrapMode = WrapMode.Loop;
            selfAnimation["stand_run_right"].wrapMode = WrapMode.Loop;
            selfAnimation["stand_shoot_left"].wrapMode = WrapMode.Loop;
            selfAnimation["stand_shoot_right"].wrapMode = WrapMode.Loop;
            // Throws and RPG shots also hold their last frame rather than looping.
            selfAnimation["crouch_throw_left"].wrapMode = WrapMode.ClampForever;
            selfAnimation["crouch_throw_right"].wrapMode = WrapMode.ClampForever;
            selfAnimation["stand_RPG_left"].wrapMode = WrapMode.ClampForever;
            selfAnimation["stand_RPG_right"].wrapMode = WrapMode.ClampForever;
            selfAnimation["gatlinggun_01"].wrapMode = WrapMode.Loop;
            selfAnimation["special_crouch2dead_left"].wrapMode = WrapMode.ClampForever;
            selfAnimation["special_crouch2dead_right"].wrapMode = WrapMode.ClampForever;
            selfAnimation["special_crouch2dead_back"].wrapMode = WrapMode.ClampForever;
            selfAnimation["special_stand2dead_back"].wrapMode = WrapMode.ClampForever;
            selfAnimation["special_stand2dead_back02"].wrapMode = WrapMode.ClampForever;
            selfAnimation["special_stand2dead_back03"].wrapMode = WrapMode.ClampForever;
            selfAnimation["special_stand2dead_back04"].wrapMode = WrapMode.ClampForever;
            selfAnimation["special_run2dead_01"].wrapMode = WrapMode.ClampForever;
            selfAnimation["special_stand2dead_front"].wrapMode = WrapMode.ClampForever;
            selfAnimation["special_stand2dead_left"].wrapMode = WrapMode.ClampForever;
            selfAnimation["special_stand2dead_right"].wrapMode = WrapMode.ClampForever;
            selfAnimation["H1run_01"].wrapMode = WrapMode.Loop;
            selfAnimation["H2run_01"].wrapMode = WrapMode.Loop;
            selfAnimation["TNT_idle_left"].wrapMode = WrapMode.Loop;
            selfAnimation["TNT_run_left"].wrapMode = WrapMode.Loop;
            // Layer 10 puts hit reactions above clips on the default layer 0, so a hit plays over
            // whatever base pose is running.
            selfAnimation["hited_idle_left"].layer = 10;
            selfAnimation["hited_idle_right"].layer = 10;
            selfAnimation["hited_shoot_left"].layer = 10;
            selfAnimation["hited_shoot_right"].layer = 10;
            // Layer 999 lets these death clips override even hit reactions; the other special
            // death clips stay on their default layer.
            selfAnimation["special_crouch2dead_left"].layer = 999;
            selfAnimation["special_crouch2dead_right"].layer = 999;
            selfAnimation["special_crouch2dead_back"].layer = 999;
            selfAnimation["special_stand2dead_back"].layer = 999;
            if (this.mixingTransform)
            {
                // transform.Find needs this exact Bip001 bone path; the fire clip then drives only
                // the neck and the bones below it, and the rest of the body keeps its current
                // pose.
                selfAnimation["stand_fire_left"].AddMixingTransform(base.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck"));
                selfAnimation["stand_fire_right"].AddMixingTransform(base.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck"));
            }
            // Hit clips drive Spine1 and every bone below it, so the legs and pelvis keep playing
            // the base clip while the torso reacts.
            selfAnimation["hited_idle_left"].AddMixingTransform(base.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1"));
            selfAnimation["hited_idle_right"].AddMixingTransform(base.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1"));
            selfAnimation["hited_shoot_left"].AddMixingTransform(base.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1"));
            selfAnimation["hited_shoot_right"].AddMixingTransform(base.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1"));
        }
    }
}
