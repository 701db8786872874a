/*
 * Animates a gold counter toward the static Held total. Every few physics steps FixedUpdate moves
 * DisplayedMoneyCount closer by a step that grows with the gap. It also plays a coin sound chosen
 * by the gap and updates the text when one is assigned.
 */
using TMPro;
using UnityEngine;

public class MoneyCounter : MonoBehaviour
{
    public static int Held;
    public TextMeshProUGUI Text;
    public int DisplayedMoneyCount { get; private set; }
    public AudioClip smolCoinClip;
    public AudioClip lastCoinClip;
    public AudioClip bigCoinClip;
    AudioListener Listener;
    int frame = 0;

    void Start()
    {
        Listener = FindObjectOfType<AudioListener>();
        DisplayedMoneyCount = Held;
        if (Text)
            Text.text = DisplayedMoneyCount + " gold";
    }

    private void FixedUpdate()
    {
        int dif = Held - DisplayedMoneyCount;
        dif = dif < 0 ? -dif : dif;
        // frame restarts at 0 or 1, because the integer Random.Range excludes its maximum, so a
        // step comes every fifth or fourth fixed update.
        if (frame++ > 3)
        {
            if (DisplayedMoneyCount != Held)
            {
                CoinSound(dif);

                // A gap of 30 moves by 10, a gap of 4 moves by 1, and any gap of 3 or less moves
                // by 1, so the count never overshoots Held.
                if (dif > 3)
                    dif /= 3;
                else
                    dif = 1;

                if (DisplayedMoneyCount < Held)
                    DisplayedMoneyCount += dif;
                else
                    DisplayedMoneyCount -= dif;

                if (Text)
                    Text.text = DisplayedMoneyCount + " gold";
            }
            frame = Random.Range(0, 2);
        }
    }

    private void CoinSound(int dif)
    {
        // The gap is measured before stepping: above 5 plays the big clip, exactly 1 plays the
        // last-coin clip, and 2 to 5 plays the small clip at a lower volume.
        if (dif > 5)
            AudioPool.PlaySound(Listener.transform.position, bigCoinClip, 0.5f, 1);
        else if (dif == 1)
            AudioPool.PlaySound(Listener.transform.position, lastCoinClip, 0.5f, 1);
        else
            AudioPool.PlaySound(Listener.transform.position, smolCoinClip, 0.35f, 1);
    }
}
