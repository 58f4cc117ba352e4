/*
 * Contracts for the shooter's gameplay, camera and input objects. Several come in pairs that
 * reference each other. IBlindage and IShirker each track the other's current instance and declare
 * matching leave, goto and arrive callbacks. IWeapon and IWeaponHolder pass each other into their
 * recoil, damage and reload calls. ITarget.Accept receives both a command and the executor running
 * it. Long-running actions return IEnumerator, the form Unity runs as coroutines.
 */
using System.Collections;
using UnityEngine;

public interface IAIInfo {
	Jalrinor.Excel.AIInfo Info { get; set; }
	void Check();
}

public interface IBlindage {
	BlindageType BType { get; set; }
	/// <summary>
	/// Previous and next blindages, so each blindage can link to neighbours on both sides.
	/// </summary>
	IBlindage LastBlindage { get; set; }
	IBlindage NextBlindage { get; set; }
	IShirker CurrentShirker { get; set; }
	bool IsAvailable { get; set; }
	void OnLeave(IShirker shirker);
	void OnGoto(IShirker shirker);
	/// <summary>
	/// OnPreArrive has no IShirker counterpart, unlike OnLeave, OnGoto and OnArrive.
	/// </summary>
	void OnPreArrive(IShirker shirker);
	void OnArrive(IShirker shirker);
	void Destroy(BlindageType blindageType);
}

public interface ICameraAction {
	void Refresh();
	/// <summary>
	/// Enter and Exit receive the action being left or entered next, plus loose arguments.
	/// </summary>
	void Enter(ICameraAction lastAction, params object[] messages);
	void Exit(ICameraAction nextAction, params object[] messages);
}

public interface ICameraFov {
	void LerpFov(float from, float to, float time);
}

public interface ICameraRotate {
	void Rotate(Vector3 offset, float t);
}

public interface ICameraShake {
	void Shake(float value);
	void Recoil(float value);
}

public interface ICombatant {
	IEnumerator AttackC();
	IEnumerator Init();
	IEnumerator DieC(params object[] messageParams);
}

public interface ICombatantSpwan {
	void ResetSpawn();
	bool IsSpawnDone();
	GameObject Spawn();
	GameObject Spawn(string path);
}

public interface ICommando {
	void Execute();
	void OnStart();
	void OnProccess();
	void OnFinish();
}

public interface IExecutor {
	bool Execute(ICommando command, params object[] messages);
}

/// <summary>
/// Combines message handling and skill use. Both Handle overloads declared here return nothing,
/// unlike the generic Handle&lt;T&gt; inherited from IMessageHandler.
/// </summary>
public interface IInputController : Jalrinor.Shooter.Messages.IMessageHandler, Jalrinor.Shooter.Skills.ISkillUser {
	void OnDrag(GameObject go, Vector2 delta);
	void OnComboTrigger();
	void Handle(Jalrinor.Shooter.Messages.IMessageHandler source, Jalrinor.Shooter.Messages.MessageType messageType, params object[] messages);
	void Handle<T>(Jalrinor.Shooter.Messages.IMessageHandler source, Jalrinor.Cs.SwitchMessage<Jalrinor.Shooter.Messages.MessageType, T> switchMessage, params object[] messages);
	bool Attacking { get; set; }
	bool CanDrag { get; set; }
}

public interface IItemInfo {
	string ItemId { get; }
	int Count { get; }
}

public interface IMovement {
	void Move();
}

public interface IShirker {
	IBlindage CurrentBlindage { get; set; }
	IEnumerator Show();
	IEnumerator Hide();
	/// <summary>
	/// ShowC, HideC and GotoC take a target blindage, while Show and Hide take none.
	/// </summary>
	IEnumerator ShowC(IBlindage blindage);
	IEnumerator HideC(IBlindage blindage);
	IEnumerator GotoC(IBlindage blindage);
	void OnLeave(IBlindage blindage);
	void OnGoto(IBlindage blindage);
	void OnArrive(IBlindage blindage);
}

public interface ITarget {
	bool Accept(ICommando command, IExecutor executor, params object[] messages);
}

public interface IWeapon {
	Jalrinor.Excel.WeaponInfo GetWeaponInfo();
	void SetWeaponInfo(Jalrinor.Excel.WeaponInfo weaponInfo);
	void Fire(IWeaponHolder holder);
	void Recoil(IWeaponHolder holder);
	void Damage(IWeaponHolder holder);
	void Reload(IWeaponHolder holder);
	IEnumerator Use(IWeaponHolder holder);
}

public interface IWeaponHolder {
	IWeapon CurrentWeapon();
	void ChangeWeapon(IWeapon weapon);
	void Recoil(IWeapon weapon);
	void Damage(IWeapon weapon);
	void Reload(IWeapon weapon);
	Vector3 GetAimPosition();
	bool IsShowFire();
	bool IsShowTrajectory();
}
