/*
 * Keeps a mana bar in step with the scene's Mana component. Start subscribes Refresh to
 * Mana.OnChange and calls it once. Refresh hides the bar when Max is 0, resizes the fill and max
 * bars, and whenever the amount crosses activeThrehold it swaps the sprite set, playing a sound
 * when it becomes active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManaBar : MonoBehaviour
{
    public int activeThrehold = 12;

    public GameObject manaBar;
    public GameObject maxBar;
    private bool isActive = true;

    public AudioClip activateSound;

    public List<Sprite> ActiveSprites;
    public List<Sprite> InactiveSprites;

    public IResourceDisplay Bar;
    public IResourceDisplay MaxBar;

    void Start()
    {
        var mana = FindObjectOfType<Mana>();
        mana.OnChange += Refresh;
        Bar = manaBar.GetComponent<IResourceDisplay>();
        MaxBar = maxBar.GetComponent<IResourceDisplay>();
        Refresh(mana);
    }

    void Refresh(Mana m)
    {
        manaBar.SetActive(m.Max > 0);
        Bar.SetScale(m.Left, m.Max);
        MaxBar.SetScale(m.Max, m.Max);

        // At or above the threshold counts as active: with the default 12, Left 11 is inactive and
        // 12 is active. isActive starts true, so a first Refresh below the threshold switches to
        // the inactive sprites without a sound.
        bool active = m.Left >= activeThrehold;
        if (active != isActive)
        {
            isActive = active;
            SetActive(isActive);
            if (isActive)
            {
                AudioPool.PlaySound(m.transform.position, activateSound, 1.0f, 1.0f);
            }
            Bar.SetScale(m.Left, m.Max);
        }
    }
    void SetActive(bool isActive)
    {
        manaBar.GetComponent<HeartDisplay>().Sprites = isActive ? ActiveSprites : InactiveSprites;
    }
}
