using UnityEngine;
/// <summary>
/// 基本掩体类。
/// </summary>
public class BaseBlindage : AbsBlindage
{
	/// <summary>
	/// Does nothing, so basic blindages are never removed through this call.
	/// </summary>
	public	override	void	Destroy(BlindageType blindageType){
	}
	
}
