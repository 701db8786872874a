/*
 * Sells a one-time cosmetic. When the player interacts while holding at least cost money, the
 * money is deducted and a SheetAdder is attached to the player's SheetMirror object. The adder
 * carries the Sock sheet set and the colour-swap arrays, and the mirror is then refreshed and the
 * unlock flag set. Update only swaps the bubble text once the player can afford it.
 */
using UnityEngine;
using SpriteSheets;
public class GibSocks : MonoBehaviour
{
    public int cost=100;
    public SheetSet Sock;
    public Color[] colorFrom;
    public Color[] colorTo;
    /// <summary>
    /// Set after the first purchase, so later interactions never charge again.
    /// </summary>
    bool done;
    void Start()
    {
        GetComponent<InteractableTextBubble>().OnInteract += TalkHandler; ;
    }
   

    // Update is called once per frame
    void Update()
    {
        if (MoneyCounter.Held >= cost)
        {
         
                GetComponent<InteractableTextBubble>().Text = "Good filly.";
                // Disabling the component stops this check after the first success. TalkHandler
                // still runs because it is an event handler, not part of Update.
                enabled = false;
            

        }
    }

    void TalkHandler()
    {
        if (MoneyCounter.Held >= cost && !done)
        {
            FindObjectOfType<SpeedrunClock>()?.KillBoss();
            MoneyCounter.Held -= cost;
            var sheet = FindObjectOfType<PlatformingController>().GetComponentInChildren<SheetMirror>();
            var adder =sheet.gameObject.AddComponent<SheetAdder>();
            
            adder.AddThese = new SheetSet []{ Sock };
            adder.ReplaceColor = colorFrom;
            adder.ReplaceColorsWith = colorTo;
            sheet.Refresh();
            done = true;
            Unlockables.BlackSockIsUnlocked = true;
        }
    }
}
