/// <summary>
/// 人物移动相机状态
/// </summary>
public class MovingAction : IdleAction
{

}
