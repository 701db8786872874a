/*
 * Each frame shows the money counter's displayed amount as plain text.
 */
using System;
using TMPro;
using UnityEngine;

public class ExperienceDisplay : MonoBehaviour
{
    public TextMeshProUGUI Text;

    public ExperienceLevelManager ExperienceLevelManager;
    public MoneyCounter MoneyCounter;
    // Update is called once per frame
    void Update()
    {
        Text.text = String.Format("{0}", MoneyCounter.DisplayedMoneyCount);
    }
}
