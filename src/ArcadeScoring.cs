/*
 * Shows the end-of-run arcade score: CountScore activates this object and starts a coroutine that
 * freezes the game, reveals kill, time, coin and total scores in turn, then activates the end
 * object. Kills are worth 100 each, whole seconds left on the TimeLimit 10 each, and held coins
 * 100 each. Quit restores normal speed and loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class ArcadeScoring : MonoBehaviour
{
    public TextMeshProUGUI killText, timeText, coinText, totalText;
    public GameObject activateOnEnd;

    public void CountScore()
    {
        gameObject.SetActive(true);

        StartCoroutine(CountScoreRoutine());
    }

    private IEnumerator CountScoreRoutine()
    {
        
        // This stops both Unity time and the game's own speed, which is why every wait below uses
        // realtime.
        Time.timeScale = ScreenFreeze.GameSpeed = 0;
        
        yield return DisplayScore(killText, KillBonus());
        yield return DisplayScore(timeText, TimeBonus());
        yield return DisplayScore(coinText, CoinBonus());
        yield return DisplayScore(totalText, Total);
        Debug.Log($"Score is {Total}");

        yield return new WaitForSecondsRealtime(1);
        activateOnEnd.SetActive(true);
    }

    /// <summary>
    /// Reveals the number one digit at a time from the right, every 0.25 s: 1230 shows 0, 30, 230,
    /// then 1230, and then holds for 0.5 s.
    /// </summary>
    private IEnumerator DisplayScore(TextMeshProUGUI text, int number)
    {
        text.enabled = true;
        string nstring = number.ToString();

        string write = "";

        for (int i = 0; i < nstring.Length; i++)
        {
            write = nstring[nstring.Length - i - 1] + write;
            text.text = write;
            yield return new WaitForSecondsRealtime(0.25f);
        }
        text.text = nstring;
        yield return new WaitForSecondsRealtime(0.5f);
    }

    int KillBonus()
    {
        return ArcadeKillCounter.Kills * 100;
    }
    int TimeBonus()
    {
        // Example: 12.7 seconds left floors to 12, for 120 points.
        return Mathf.FloorToInt(FindObjectOfType<TimeLimit>().TimeLeft) * 10;
    }

    int CoinBonus()
    {
        return MoneyCounter.Held * 100;
    }

    int Total
    {
        // Recomputed on every read, so it always matches the three bonuses shown above it.
        get{ return KillBonus() + TimeBonus() + CoinBonus(); }
    }

    public void Quit()
    {
        Time.timeScale = ScreenFreeze.GameSpeed = 1;
        SceneManager.LoadScene(0);
    }

}
