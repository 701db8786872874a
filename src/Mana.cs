/*
 * Tracks a pool of Left out of Max. Dealing damage refills it and, on lower difficulties, being
 * struck refills half the damage taken. Spend succeeds only when enough is left. Every change
 * raises OnChange, and a ResetManager reset empties the pool.
 */
using UnityEngine;

public class Mana : MonoBehaviour, ResetManager.IOnReset
{


    public int Max;
    public int Left { get; set; }

    public float HalfManaUnill { get; set; }
    public float NoManaUntill { get; set; }
    void Awake()
    {
        Left = Max;
    }
    void Start()
    {
        GetComponent<AttackController>().OnDealDamage += Mana_OnDealDamage;
        ResetManager.Instance.Observers.Add(this);
        // Only difficulty levels below 2 subscribe, so on higher levels taking hits gives no mana.
        if((int)Difficulty.DifficultyLevel <2)
        GetComponent<Health>().OnStruck += Mana_OnStruck;
    }

    private void Mana_OnStruck(AttackData obj)
    {
        Recover(obj.Damage/2);
    }

    private void Mana_OnDealDamage(AttackData ad, int hits)
    {
        if (ad.Struck == null || ad.Struck.inanimate)
            return;
        // Example: Damage 4 with 3 hits and a multiplier of 1.5 gives 18. That is halved to 9
        // inside the half-mana window and zeroed inside the no-mana window, then scaled by
        // manaPerDamageDealt and rounded.
        float power = ad.Damage * hits;
		power *= ad.Struck.ManaGainMultipler;
        if (Time.timeSinceLevelLoad < HalfManaUnill)
            power *= 0.5f;

        if (Time.timeSinceLevelLoad < NoManaUntill)
            power *= 0;
        Recover(Mathf.RoundToInt( power  * manaPerDamageDealt));
        
    }

    public void SetMax(int max)
    {
        Max  = max;
        if (Left > max)
            Left = max;
        OnChange?.Invoke(this);
    }
    public bool Spend(int mana)
    {
        if (Left < mana)
            return false;
        Left -= mana;
        OnChange?.Invoke(this);
        return true;
    }
    public void Recover(int mana)
    {
        Left += mana;
        Left = Left > Max ? Max : Left;
        OnChange?.Invoke(this);
    }

    public event System.Action<Mana> OnChange;
    public float manaPerDamageDealt = 1;

    public void Reset()
    {
        // Spending the whole remainder leaves Left at 0 and raises OnChange.
        Spend(Left);
    }
}
