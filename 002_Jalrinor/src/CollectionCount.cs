/*
 * Shows a badge with the number of collections that are ready to exchange. The sprite and label
 * are hidden when that number is zero or less.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;

public class CollectionCount : MonoBehaviour
{
    public UISprite us;

    public UILabel text;


    // Use this for initialization
    void Start()
    {
        Reset();
    }

    /// <summary>
    /// Public so that other code can refresh the badge after it changes collection counts.
    /// </summary>
    public void Reset()
    {
        int count = ShooterData.Instance.CollectionsAvailableCount();
        if (count > 0)
        {
            us.enabled = true;
            text.enabled = true;
            text.text = count.ToString();
        }
        else
        {
            us.enabled = false;
            text.enabled = false;
        }
    }
}
