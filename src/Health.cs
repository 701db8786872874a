/*
 * Tracks damage as Loss against MaxHP, with a bonus-health pool used up before Loss grows. Strike
 * lets BeforeStruck listeners cancel the hit, then applies, clamps, shows and announces the
 * damage, raising OnKO once per knockout. Hurt applies raw damage with no cancel, freeze, 1 HP
 * guard or KO event. Heal lowers Loss and rearms OnKO once the target is no longer KO.
 */
using System.Collections;
using UnityEngine;

public class Health : MonoBehaviour, IStrikeable, IHealth
{
    public event System.Action<AttackData> BeforeStruck;
    public event System.Action<AttackData> OnStruck;
    public event System.Action<int> OnHeal;
    public event System.Action<AttackData> OnKO;

    public float EasyMultiplier = 0.5f;
    public int MaxHP = 1000;
    public int LostBonusHealth => bonusHealth - bonusHealthLeft;
    public int bonusHealth;
    public int bonusHealthLeft;
    public int Loss;
    public int HPLeft => MaxHP - Loss;
    public float HPPercent => (float)HPLeft / MaxHP;
    public bool KO => Loss >= MaxHP;
    public Vector2 Position => transform.position;
    public float ManaGainMultipler = 1;
    public float weight = 1;
    public bool inanimate;
    [Tooltip("Prevent killing blows when above 1 hp")]
    public bool magic1hp;

    int IHealth.MaxHP => MaxHP;

    public int BonusHealthLeft => bonusHealthLeft;

    bool KOEventFired = false;

    protected void Start()
    {
        if (Difficulty.EasyEnemies)
        {
            // Runs once at Start: 1000 × 0.5 gives 500. Values set before Start, such as by a
            // spawner, are scaled as well.
            MaxHP = Mathf.RoundToInt(MaxHP * EasyMultiplier);
        }
    }

    public void Strike(AttackData attackData)
    {
        // Taken before damage: the guard needs at least 2 HP left, so a target already at 1 HP can
        // still be killed.
        var keepOneHP = magic1hp && Loss < MaxHP - 1;
        // Cleared first so only this target's BeforeStruck handlers decide whether to cancel.
        attackData.ignore = false;
        BeforeStruck?.Invoke(attackData);
        if (attackData.ignore)
        {
            return;
        }
        if (attackData.Damage < 0) attackData.Damage = 0;
        attackData.hit = true;
        attackData.StruckWeight = Mathf.Max(weight, attackData.StruckWeight);
        attackData.Struck = this;

        // Freezes the screen when a living target's HP and bonus would both be emptied, e.g. 30
        // damage against 20 HP plus 10 bonus.
        if (Loss < MaxHP && attackData.Damage >= HPLeft + bonusHealthLeft && !keepOneHP)
        {
            ScreenFreeze.Freeze(6);
        }

        // Bonus absorbs first: 15 damage against 10 bonus leaves bonus 0 and adds 5 to Loss.
        if (bonusHealthLeft >= attackData.Damage)
        {
            bonusHealthLeft -= attackData.Damage;
        }
        else
        {
            var HurtDamage = attackData.Damage - bonusHealthLeft;
            bonusHealthLeft = 0;
            Loss += HurtDamage;
        }
        Loss = Loss > MaxHP ? MaxHP : Loss;

        // With magic1hp, a killing blow from 2 or more HP leaves exactly 1 HP.
        if (keepOneHP && KO)
        {
            Loss = MaxHP - 1;
        }

        StartCoroutine(Flash(attackData.blocked));
        FloatingNumbers.SpawnText(transform.position, -attackData.Damage);
        OnStruck?.Invoke(attackData);
        // KOEventFired keeps OnKO to one call until Heal clears it.
        if (KO && !KOEventFired)
        {
            OnKO?.Invoke(attackData);
            KOEventFired = true;
        }
    }

    public void Hurt(int damage)
    {
        if (damage < 0)
        {
            damage = 0;
        }

        if (bonusHealthLeft >= damage)
        {
            bonusHealthLeft -= damage;
        }
        else
        {
            var HurtDamage = damage - bonusHealthLeft;
            bonusHealthLeft = 0;
            Loss += HurtDamage;
        }
        Loss = Loss > MaxHP ? MaxHP : Loss;

        StartCoroutine(Flash());
        FloatingNumbers.SpawnText(transform.position, -damage);
        // Listeners receive a fresh AttackData with only Damage assigned.
        OnStruck?.Invoke(new AttackData() { Damage = damage });
    }

    public void Heal(int amount)
    {
        // Loss is floored at 0, so healing beyond full is lost.
        Loss -= amount;
        Loss = Loss < 0 ? 0 : Loss;

        FloatingNumbers.SpawnText(transform.position, amount);
        OnHeal?.Invoke(amount);
        // A heal that still leaves the target KO keeps OnKO suppressed; any revival lets it fire
        // again.
        KOEventFired = KO;
    }

    public void RefillBonusHealth(int ammount)
    {
        bonusHealthLeft += ammount;
        // Capped at bonusHealth, so a large refill such as 99 just fills the pool.
        bonusHealthLeft = Mathf.Clamp(bonusHealthLeft, 0, bonusHealth);
    }

    public void RefreshBonusHealth()
    {
        bonusHealthLeft = bonusHealth;
    }

    /// <summary>
    /// Needs a SpriteRenderer; dark then light tints, with quick skipping the second pair and the
    /// final color always gray.
    /// </summary>
    IEnumerator Flash(bool quick = false)
    {
        var sr = GetComponent<SpriteRenderer>();
        sr.color = new Color(0.45f, 0.42f, 0.40f);
        yield return new WaitForSeconds(0.01f);
        sr.color = new Color(0.7f, 0.7f, 0.7f);
        yield return new WaitForSeconds(quick ? 0.05f : 0.1f);
        if (!quick)
        {
            sr.color = new Color(0.4f, 0.4f, 0.4f);
            yield return new WaitForSeconds(0.05f);
            sr.color = new Color(0.6f, 0.6f, 0.6f);
            yield return new WaitForSeconds(0.05f);
        }
        sr.color = Color.gray;
    }
}
