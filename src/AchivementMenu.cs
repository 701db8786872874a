/*
 * Picks a default cosmetics set from the saved unlock flags if none is chosen yet, then wires each
 * sock button to select its set or, while locked, blacks it out and makes it non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivementMenu : MonoBehaviour
{
    public SpriteSheets.CosmeticsSet BlackSock;
    public SpriteSheets.CosmeticsSet GoldSock;
    [Space(10)]
    public Button GoldenSockButton;
    public Button BlackSockButton;
    void Start()
    {
        // A default is set only when nothing has been chosen; the golden check runs second, so
        // with both unlocked the gold set wins.
        if (Unlockables.ActiveSet == null)
        {
            if (Unlockables.BlackSockIsUnlocked)
                Unlockables.ActiveSet = BlackSock;
            if (Unlockables.GoldenSockIsUnlocked)
                Unlockables.ActiveSet = GoldSock;
        }

        ConfigureButton(GoldenSockButton, Unlockables.GoldenSockIsUnlocked, GoldSock);
        ConfigureButton(BlackSockButton, Unlockables.BlackSockIsUnlocked, BlackSock);

    }

    private void ConfigureButton(Button b, bool unlocked, SpriteSheets.CosmeticsSet set)
    {
        if (unlocked)
        {
            b.onClick.AddListener(() => Unlockables.ActiveSet = set);
        }
        else
        {
            b.interactable = false;
            b.GetComponent<Image>().color = Color.black;
        }
    }
}
