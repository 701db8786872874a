/*
 * Mirrors a health source onto bars and a portrait every frame. Start resolves the bar and the
 * source from the assigned GameObjects, though target may also be set directly. Update passes HP
 * to a single bar or splits it across several, shows a shield bar only while bonus health remains,
 * then picks a portrait.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthDisplay : MonoBehaviour
{
    public int HealthPerBar = 48;
    public GameObject TargetHealth;
    public IHealth target;
    public Image Portrait;
    public Sprite HealthySprite;
    public Sprite KOSprite;
    public Sprite[] HealthSprites;
    public GameObject HealthBar;
    IResourceDisplay _healthbar;
    public float healthMultiplier = 1;
    public bool OverridePortait { get; set; }
    public HeartDisplay _shieldbar;
    public HeartDisplay[] Healthbars;
    public IPortraitSource PortraitSource;

    void Start()
    {
        if (HealthBar)
        {
            _healthbar = HealthBar.GetComponent<IResourceDisplay>();
        }
        if (TargetHealth)
        {
            target = TargetHealth.GetComponent<IHealth>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        Set(target.HPLeft, target.MaxHP);
        if (_shieldbar != null)
        {
            if (target.BonusHealthLeft > 0)
            {
                _shieldbar.gameObject.SetActive(true);
                // Current and max are both the bonus amount, so the shield bar always reads full
                // at its own size.
                _shieldbar.SetScale(target.BonusHealthLeft, target.BonusHealthLeft);
            }
            else
            {
                _shieldbar.gameObject.SetActive(false);
            }
        }
        // Portrait priority: override flag, then PortraitSource, then KO at zero HP, healthy at
        // full HP, and otherwise a HealthSprites stage.
        if (OverridePortait) return;
        if (PortraitSource != null)
        {
            Portrait.sprite = PortraitSource.Portrait;
            return;
        }

        if (target.HPLeft == 0)
        {
            Portrait.sprite = KOSprite;
            return;
        }
        if (target.HPLeft == target.MaxHP)
        {
            Portrait.sprite = HealthySprite;
            return;
        }
        // With three stages and HPPercent 0.3, 0.3 × 2 = 0.6 rounds to index 1; 0.2 gives 0.4 and
        // index 0.
        Portrait.sprite = HealthSprites[Mathf.RoundToInt(target.HPPercent * (HealthSprites.Length - 1))];
    }

    private void Set(int count, int max)
    {
        if (HealthBar != null)
        {
            // The multiplier scales both values and rounds up, so 1.5 × 5 = 7.5 becomes 8.
            _healthbar.SetScale(Mathf.CeilToInt(healthMultiplier * count), Mathf.CeilToInt(healthMultiplier * max));
        }
        else
        {
            if (Healthbars.Length > 0)
            {
                // Each bar takes what is left after the bars before it: 60 HP at 48 per bar gives
                // 60, then 12, then -36, which HeartDisplay clamps to 0.
                var h = count;
                foreach (var bar in Healthbars)
                {
                    bar.SetScale(Mathf.CeilToInt(healthMultiplier * h), Mathf.CeilToInt(healthMultiplier * HealthPerBar));
                    h -= HealthPerBar;
                }
            }
        }

    }
}
