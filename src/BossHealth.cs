using UnityEngine;

/// <summary>
/// The boss bar: a HealthDisplay of whatever health Show hands it. Hiding switches off its children
/// and its updates but keeps its object active, so FindObjectOfType still finds it for the next
/// Show.
/// </summary>
public class BossHealth : HealthDisplay
{
    void Awake()
    {
        // Hidden until shown, since the display needs a target.
        Hide();
    }

    public void Show(IHealth health, IPortraitSource portrait)
    {
        // The target is set before showing, because HealthDisplay.Update reads it.
        target = health;
        PortraitSource = portrait;
        SetShown(true);
    }

    public void Hide()
    {
        SetShown(false);
    }

    void SetShown(bool shown)
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(shown);
        }
        enabled = shown;
    }
}
