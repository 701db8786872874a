/*
 * Runs a boss enemy's attack choice on a frame countdown: each physics step lowers three
 * cooldowns, and when the main one runs out it picks one action by roll and player position, then
 * resets it. The special move and shock wave run as coroutines that keep raising cooldown while
 * they play, and the tentacle animators carry out the strikes. Aggro rises from 0.75 to 1 once
 * health drops below half, shortening waits and speeding movement. Nothing runs after knockout.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class BossBlob : MobileEnemy
{
    int cooldown = 60;
    /// <summary>
    /// Set for the length of ShockWave so hits skip the flinch animation.
    /// </summary>
    bool Unflinchable = false;
    int specialCooldown = 300;
    int chargeCooldown;

    public Animator TopTentacle, BottomTentacle;
    public Projectile ProjectilePrefab;
    public Transform ProjectileSpawnAnchor;
    public PassiveHitbox Flailing;
    public GameObject SpikePrefab;
    public AudioClip ShockWaveSound, ProjectileSound, StikeSound;

    float Aggro => Health.HPPercent < 0.5f ? 1 : 0.75f;

    void FixedUpdate()
    {
        if (KO)
            return;
        cooldown--;
        specialCooldown--;
        chargeCooldown--;
        if (cooldown < 1)
        {
            // Off camera the boss stands still and checks again after 60 steps.
            if (!UsefulShit.OnCamera(transform, 0))
            {
                HMomentum = 0;
                cooldown = 60;
                return;
            }
            LookAtPlayer = true;

            // Order of choices: shock wave (hard enemies, 50% roll, under 80% health,
            // chargeCooldown expired), then shuffle plus projectiles with chance DeltaX * 0.15
            // (certain above about 6.67), then the special move, then tentacle strikes if the
            // player is below or projectiles if above, else a shuffle.
            if (Difficulty.HardEnemies && Random.value < 0.5f && Health.HPPercent < 0.8f && chargeCooldown < 0)
                StartCoroutine(ShockWave());
            else if (Random.value < DeltaX * 0.15f)
            {
                Shuffle();
                StartCoroutine(SpawnProjectiles());
                cooldown = 90 + Random.Range(0, 30);
            }
            else if (Player.transform.position.y < transform.position.y && Aggro > 0.9f && specialCooldown < 1 && DeltaX < 3)
                StartCoroutine(SpecialMove());
            else if (Player.transform.position.y < transform.position.y && Random.value < 0.5f)
            {
                HMomentum = 0;
                if (Random.value < 0.5f)
                {
                    TopTentacleStrike(Aggro);
                }
                else
                {
                    BottomTentacleStrike(Aggro);
                }
                // The wait scales inversely with Aggro: a roll of 0 gives 160 steps at 0.75 and
                // 120 at 1.
                cooldown = Mathf.RoundToInt((120 + Random.Range(0, 30)) / Aggro);
            }
            else if (Player.transform.position.y > transform.position.y)
            {
                StartCoroutine(SpawnProjectiles());
                cooldown = 90 + Random.Range(0, 30);
            }
            else
            {
                Shuffle();
                cooldown = 15 + Random.Range(0, 30);
            }
        }
        base.FixedUpdate();
    }

    void Shuffle()
    {
        // Keeps a middle distance: forward when DeltaX exceeds 6, backward under 2, otherwise it
        // reverses any current drift or picks a random side, always at speed Aggro.
        if (DeltaX > 6)
        {
            HMomentum = Forward * Aggro;
            return;
        }
        if (DeltaX < 2)
        {
            HMomentum = Forward * Aggro * -1;
            return;
        }
        if (HMomentum > 0.1f)
        {
            HMomentum = Aggro * -1;
            return;
        }
        if (HMomentum < -0.1f)
        {
            HMomentum = Aggro;
            return;
        }
        HMomentum = Aggro * (Random.value < 0.5 ? 1 : -1);
    }

    IEnumerator SpawnProjectiles()
    {
        // Shot count is 1 at Aggro 0.75 or 2 at full aggro, plus 2 with hard enemies or 1
        // otherwise, giving 2 to 4.
        int projectiles = Aggro < 0.9f ? 1 : 2;
        if (Difficulty.HardEnemies)
            projectiles += 2;
        else
            projectiles++;
        for (int i = 0; i < projectiles; i++)
        {
            var projectile = Instantiate(ProjectilePrefab);
            projectile.transform.position = ProjectileSpawnAnchor.position;
            projectile.transform.SetForward(Forward);
            // Speed factor is a random 0.23 to 0.51 plus up to 0.6 reached at distance 5, clamped
            // to 0.5 to 1.1; a roll of 0.5 at distance 2.5 gives 0.23 + 0.14 + 0.3 = 0.67.
            projectile.Direction *= Mathf.Clamp(0.23f + Random.value * 0.28f + Mathf.Clamp01(DistanceToPlayer*0.2f) * 0.6f, 0.5f, 1.1f);
            AudioPool.PlaySound(transform.position, ProjectileSound, 0.3f, 1);
            // About 0.51 s between shots at Aggro 0.75, 0.38 s at 1.
            yield return new WaitForSeconds(0.38f / Aggro);
        }
    }

    IEnumerator SpecialMove()
    {
        // cooldown is set to 60 again before each wait, so FixedUpdate's countdown keeps
        // restarting during the sequence.
        cooldown = 60;
        Animator.SetBool("Flailing", true);
        Flailing.Activate();
        ScreenShake.Quake(0.25f);
        yield return new WaitForSeconds(0.3f);
        HMomentum = 0;
        // fatigue lengthens each gap by 0.1 s and sets the final rest: 2 strikes give gaps 0.6 and
        // 0.7 and a rest of 1.25 + 0.8 s.
        float fatigue = 0.6f;
        // True when the opening bottom strike ran; the second bottom strike then plays at speed 1.
        bool first = false;

        if (Random.value < 0.5f)
        {
            BottomTentacleStrike(0.75f);
            cooldown = 60;
            yield return new WaitForSeconds(fatigue);
            ScreenShake.Quake(0.25f);
            fatigue += 0.1f;
            first = true;
        }

        TopTentacleStrike(0.75f);
        cooldown = 60;
        yield return new WaitForSeconds(fatigue);
        ScreenShake.Quake(0.25f);
        fatigue += 0.1f;

        BottomTentacleStrike(first ? 1 : 0.75f);
        cooldown = 60;
        yield return new WaitForSeconds(fatigue);
        ScreenShake.Quake(0.25f);
        fatigue += 0.1f;

        if(Random.value < 0.5f)
        {
            TopTentacleStrike(1);
            cooldown = 60;
            yield return new WaitForSeconds(fatigue);
            ScreenShake.Quake(0.25f);
            fatigue += 0.1f;
        }

        cooldown = 500;

        // Yielding the nested routine pauses the special move until every projectile has fired.
        yield return SpawnProjectiles();

        HMomentum = 0;
        Animator.SetBool("Flailing", false);
        Flailing.Deactivate();

        Animator.SetBool("Tired", true);
        yield return new WaitForSeconds(1.25f + fatigue);
        Animator.SetBool("Tired", false);

        cooldown = 15 + Random.Range(0, 30);
        specialCooldown = 500;
    }

    IEnumerator ShockWave()
    {
        Unflinchable = true;
        LookAtPlayer = true;
        Animator.SetTrigger("SlamWindup");
        TopTentacle.SetBool("Folded", true);
        HMomentum = 0;
        cooldown = 250;
        // Wind-up lasts 0.4 s when DeltaX exceeds 3, else 0.9 s at full aggro or 0.7 s otherwise.
        if (DeltaX > 3)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else if (Aggro > 0.9f)
        {
            yield return new WaitForSeconds(0.9f);
        }
        else
        {
            yield return new WaitForSeconds(0.7f);
        }
        Animator.SetTrigger("Slam");
        yield return new WaitForSeconds(0.15f);

        float x = transform.position.x;
        float d = 1;
        BodyPush.gameObject.SetActive(false);
        AudioPool.PlaySound(transform.position, ShockWaveSound, 1, 1);
        // Charges forward with a spike every 0.2 s until the boss moves 0.25 or less in one
        // interval; d starts at 1, so at least one spike spawns.
        while(d > 0.25f)
        {
            cooldown = 60;
            HMomentum = Forward * (Difficulty.HardEnemies ? 3.5f : 2.35f);
            SpawnSpike();
            yield return new WaitForSeconds(0.2f);
            d = Mathf.Abs(transform.position.x - x);
            x = transform.position.x;
        }
        BodyPush.gameObject.SetActive(true);
        Animator.SetTrigger("Exit");
        TopTentacle.SetBool("Folded", false);
        HMomentum = 0;
        Unflinchable = false;
        cooldown = 90 + Random.Range(0, 30);
        // Blocks another shock wave for roughly 300 to 450 steps.
        chargeCooldown = 300 + Random.Range(0, 150);
    }

    void TopTentacleStrike(float speed)
    {
        TopTentacle.SetFloat("Speed", speed);
        TopTentacle.SetTrigger("Strike");
        AudioPool.PlaySound(transform.position, StikeSound, 1, speed);
    }
    void BottomTentacleStrike(float speed)
    {
        BottomTentacle.SetFloat("Speed", speed);
        BottomTentacle.SetTrigger("Strike");
        AudioPool.PlaySound(transform.position, StikeSound, 1, speed);
    }

    void SpawnSpike()
    {
        // Spawns radius below the boss's position; the spike's hitbox is removed after 0.4 s and
        // the spike itself after 1 s.
        Vector3 pos = transform.position - new Vector3(0, radius);
        var spike = Instantiate(SpikePrefab, pos, Quaternion.identity);
        spike.transform.SetForward(Forward);
        Destroy(spike.GetComponent<PassiveHitbox>(), 0.4f);
        Destroy(spike, 1);
        ScreenShake.Shake(0.25f);
        ScreenShake.Quake(0.25f);
    }

    protected override void OnStruck(AttackData ad)
    {
        // A hit that leaves the boss KO schedules its removal one second later.
        if(KO)
        {
            Destroy(gameObject, 1);
        }
        if (Unflinchable)
            return;
        Animator.SetTrigger("Flinch");
    }
}
