using Jalrinor.Cs;
using UnityEngine;
using Jalrinor.Commands;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Unity;

/// <summary>
/// 玩家的载体
/// </summary>
public class PlayerCarrier : SingletonScript<PlayerCarrier>
{
    /// <summary>
    /// 这个是UI中常用的引用
    /// </summary>
    public AbsBlindage playerBlindage;
    /// <summary>
    /// 玩家的父亲结点，应该有车身模型，摄像机那些。
    /// </summary>
    public GameObject playerParent;
    /// <summary>
    /// 玩家载具的控制器，有车身模型，摄像机相关信息
    /// </summary>
    public AbsCarrierController playerCarrierController;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
