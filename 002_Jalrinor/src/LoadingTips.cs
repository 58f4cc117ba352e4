/*
 * Shows a random gameplay tip on its label. Awake picks one tip, then a coroutine replaces it with
 * another random tip after a wait of 5 to 10 seconds, repeating while the loop runs. Each pick is
 * independent of the last, so the same tip can appear twice in a row.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadingTips : MonoBehaviour
{
    public UILabel tipsLabel;
    public string[] tips = new string[]
    {
        "Increase HP and energy limit by level up.",
        "Upgrade weapons and purchase supplies before missions.",
        "Open crate can gain random gun fragments and weapon upgrade fragments.",
        "The bomber can effectively against a wide range of the enemy.",
        "Random effects can be obtained from random boosters.",
        "Package of weapons and supplies are sold in the shop.",
        "Use cards to exchange free supplies and lottery spins.",
        "Upgrade weapons to increase weapon power and supplies damage.",
        "You have one free lottery chance every 12 hours.",
        "Use shield to reduce grenade and rpg damage in the gatlin mode."
    };

    void Awake()
    {
        // Awake reassigns the array, so any tips set on the public field in the Inspector are
        // replaced by this list.
        tips = new string[]
        {

            "Increase HP and energy limit by level up.",
            "Upgrade weapons and purchase supplies before missions.",
            "Open crate can gain random gun fragments and weapon upgrade fragments.",
            "The bomber can effectively against a wide range of the enemy.",
            "Random effects can be obtained from random boosters.",
            "Package of weapons and supplies are sold in the shop.",
            "Use cards to exchange free supplies and lottery spins.",
            "Upgrade weapons to increase weapon power and supplies damage.",
            "You have one free lottery chance every 12 hours.",
            "Use shield to reduce grenade and rpg damage in the gatlin mode."
    };
        // Random.Range with floats can return its upper bound, so 0.1 is subtracted. With 10 tips
        // the value lies in 0 to 9.9, and the int cast truncates it to an index from 0 to 9.
        tipsLabel.text = tips[(int)UnityEngine.Random.Range(0, tips.Length - 0.1f)];
        StartCoroutine(RandomTips());
    }

    IEnumerator RandomTips()
    {
        while (gameObject != null)
        {
            tipsLabel.text = tips[(int)UnityEngine.Random.Range(0, tips.Length - 0.1f)];
            // The wait is drawn afresh on each pass, so the gap between tips varies.
            yield return new WaitForSeconds(UnityEngine.Random.Range(5f, 10f));
        }
    }
}
