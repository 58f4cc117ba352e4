/*
 * Shows the local player's name, level, rank, score, medals and rank icon from each server
 * response that carries player data, with power taken from the locally equipped weapons. OnRecv,
 * hooked to the client pool from Start to OnDestroy, drops responses without a Player before
 * calling Reset.
 */
using Jalrinor.UI;
using Jalrinor.Cs;
using Dev;
using com.veltevia.gameserver.shooter;
using Jalrinor.Scenes;
using Jalrinor.Excel;
using UnityEngine;

public class PvpPlayerAdapter : MonoBehaviour 
{

    public UILabel playerName;
    public UILabel playerLvl;
    public UILabel playerRank;
    public UILabel playerPower;
    public UILabel playerHornor;
    public UILabel playerMedal;
    public UILabel playerMedal2;
    public UISprite playerMilitary;

	void Start()
    {
        ShooterClientPool.Instance.onRecv += OnRecv;
	}

	void OnDestroy()
    {
        ShooterClientPool.Instance.onRecv -= OnRecv;
    }

    public void Reset(ShooterResponse response)
    {
        // Power comes from local weapon data, not the response, and both weapons are read here
        // without a null check.
        WeaponInfo w1 = ShooterData.Instance.Weapon1();
        WeaponInfo w2 = ShooterData.Instance.Weapon2();
        NGUIRes.SetText(playerName, response.Player.Name);
        NGUIRes.SetText(playerLvl, string.Format("Lv.{0}", response.Player.Level));

		// Ranks are zero-based, so rank 0 shows "#1"; a negative rank or one above 999999 shows
		// "#999999+".
		NGUIRes.SetText(playerRank, string.Format("#{0}", response.Player.Rank<0 || response.Player.Rank > 999999 ? "999999+" :(response.Player.Rank + 1).ToString()));

        NGUIRes.SetText(playerPower, (w1.power + w2.power).ToString());
        NGUIRes.SetText(playerHornor, response.Player.Score.ToString());

        NGUIRes.SetText(playerMedal, response.Player.Medal.ToString());
        NGUIRes.SetText(playerMedal2, response.Player.Medal.ToString());

        NGUIRes.SetIcon(playerMilitary, ShooterData.GetMilitaryIcon(response.Player.Rank), true);
    }

    void OnRecv(ShooterResponse response)
    {
        if(response != null && response.Player != null)
        {
            Reset(response);
        }
    }
}
