/*
 * Keeps one creature from a prefab alive at this position, scaling its max HP and attack power by
 * the difficulty multiplier. Start registers with the reset manager and spawns, or removes the
 * spawner when the current difficulty excludes it. Each reset replaces the creature and rearms the
 * death check, and disabling the spawner destroys the creature. On the first hit that leaves zero
 * HP, OnHurt fires the kill events, may start dialogue, rolls drops, adds money and may begin a
 * delayed scene change.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Yarn.Unity;

[DefaultExecutionOrder(50)]
public class EnemySpawner : MonoBehaviour, ResetManager.IOnReset, IHealth
{
    /// <summary>
    /// Multiplies max HP and adds (multiplier − 1) to attack power; at 1.5 a 1000 HP prefab gets
    /// 1500 HP and +0.5 power.
    /// </summary>
    [Range(1, 3)]
    public float difficultyMultiplier = 1;

    public bool Easy = true;
    public bool Hard = true;

    public GameObject Prefab;
    public bool LookRight;
    public event System.Action<GameObject> OnSpawn;

    public static event System.Action<GameObject> OnKillAny;
    public event System.Action OnKill;
    public GameObject Creature { get; private set; }

    Health Health;
    /// <summary>
    /// Set on the first lethal hit so kill handling runs once per spawn; Reset clears it.
    /// </summary>
    bool eventFired;

    public bool IsAlive { get { return Health && !Health.KO; } }
    public bool Blocked { get; set; }

    public int HPLeft => Health != null ? Health.HPLeft : 0;
    public int MaxHP => Health != null ? Health.MaxHP : 0;
    public int BonusHealthLeft => Health != null ? Health.BonusHealthLeft : 0;
    public float HPPercent => Health != null ? Health.HPPercent : 0;

    bool ShouldSpawn => Difficulty.EasyEnemies ? Easy : Hard;

    private void OnDisable()
    {
        if (Creature)
        {
            Destroy(Creature);
        }
    }

    void Start()
    {
        if (ShouldSpawn)
        {
            Reset();
            ResetManager.Instance.Observers.Add(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Spawn()
    {
        if (Blocked)
        {
            return;
        }
        // The earlier creature is destroyed first, so the spawner tracks one at a time.
        if (Creature)
        {
            Destroy(Creature);
        }
        Creature = Instantiate(Prefab);
        Creature.transform.position = transform.position;
        Health = Creature.GetComponent<Health>();
        if (Health)
        {
            Health.OnStruck += OnHurt;
            // The cast truncates, so 333 × 1.5 = 499.5 gives 499. Health.Start runs later, so on
            // easy enemies its halving applies to this scaled value.
            Health.MaxHP = (int)(Health.MaxHP * difficultyMultiplier);
        }
        if (LookRight)
        {
            UsefulShit.SetForward(Creature.transform, 1);
        }
        var patternPlayer = Creature.GetComponent<AttackPatternPlayer>();
        if (patternPlayer)
        {
            patternPlayer.AttackPower += (difficultyMultiplier - 1);
        }
        OnSpawn?.Invoke(Creature);
    }

    public void Reset()
    {
        Spawn();
        eventFired = false;
    }

    [SerializeField]
    private string transition_map;
    public string transition_entrance;

    public GameObject Drops;
    public UnityEvent OnKillUE;

    void OnHurt(AttackData ad)
    {
        // Tests the struck Health's HPLeft, and eventFired stops further hits at zero from
        // repeating the kill handling.
        if (ad.Struck && !eventFired && ad.Struck.HPLeft == 0)
        {
            eventFired = true;
            if (DeathDialogue.Length > 0)
            {
                var dialogueRunner = FindObjectOfType<DialogueRunner>();
                dialogueRunner.startNode = DeathDialogue;
                dialogueRunner.StartDialogue();
            }
            if (Drops)
                DropOnDeath();
            if (!string.IsNullOrWhiteSpace(transition_map))
                StartCoroutine(Transition());
            OnKill?.Invoke();
            OnKillAny?.Invoke(Creature);
            OnKillUE.Invoke();
            MoneyCounter.Held += experienceReward;
        }
    }

    private void DropOnDeath()
    {
        if (Drops)
        {
            var player = FindObjectOfType<PlatformingController>().GetComponent<Health>();
            var p = player.HPPercent;
            // Points build up faster when the player is hurt; above 6 a drop spawns at the
            // creature and the count restarts. With the player at 40%, each kill adds 2 or 3, so
            // three kills give 6 to 9 and drop at 7 or more.
            if (p < 0.45f)
                count += UnityEngine.Random.Range(2, 4);
            else if (p < 0.75f)
                count += UnityEngine.Random.Range(1, 3);
            else
                count += UnityEngine.Random.Range(0, 2);
            // On easy enemies, adds a point with a chance of about 1 minus the player's HP
            // fraction.
            if (Difficulty.EasyEnemies && p < UnityEngine.Random.value)
                count += 1;
            if (count > 6)
            {
                var d = Instantiate(Drops);
                d.transform.position = Creature.transform.position;
                count = 0;
            }
        }
    }

    public int experienceReward = 1;

    /// <summary>
    /// Static, so drop progress carries across every spawner and respawn.
    /// </summary>
    static int count = 0;

    public string DeathDialogue;

    IEnumerator Transition()
    {
        // Waits 2.5 s, then waits for the fade to black to finish before the scene transition
        // starts.
        yield return new WaitForSeconds(2.5f);
        yield return FindObjectOfType<OverlayFader>().Fade(Color.black, 1);
        FindObjectOfType<SceneTransitionManager>().StartTransition(transition_map, transition_entrance);
    }

    public string Transition_map { get => transition_map; set => transition_map = value; }
}
