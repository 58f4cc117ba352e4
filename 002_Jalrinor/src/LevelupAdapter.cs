/*
 * Holds references to a level-up view's level label, reward icon and reward count label; it has no
 * behaviour of its own.
 */
using UnityEngine;

public class LevelupAdapter : MonoBehaviour
{
    public UILabel level;
    public UISprite rewardIcon;
    public UILabel rewardCount;
}
