/*
 * Plays count spear patterns drawn from a shuffled bag of four: a left-to-right sweep, a
 * right-to-left sweep, and odd or even columns with a side spear. The LightningSpear move stays
 * locked out until the patterns finish. Every spear is tracked so Reset, called by the reset
 * manager, stops the routine, destroys live spears and lifts the lockout. The bag persists across
 * calls, so all four patterns run before any repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpearUltimate : MonoBehaviour, ResetManager.IOnReset
{
    public LightningSpear LightningSpear;
    public MoveOption LightningSpearMove;
    List<GameObject> Spears = new List<GameObject>();

    List<int> Bag;

    public void Play(int count = 1)
    {
        StartCoroutine(Routine(count));
        FindObjectOfType<ResetManager>().Observers.Add(this);
    }

    IEnumerator Routine(int count)
    {
        LightningSpearMove.ExternalLockout = true;
        // On hard, sweeps fire a spear every 0.125 s (delay × 0.25) and then rest 1 s (delay × 2).
        float delay = Difficulty.HardEnemies ? 0.5f : 0.7f;
        for (int j = 0; j < count; j++)
        {
            if (Bag == null || Bag.Count == 0)
            {
                Bag = new List<int>(new int[] { 0, 1, 2, 3 });
                // Sorting with a random comparer shuffles the four pattern ids.
                Bag.Sort((a, b) => Random.value < 0.5 ? -1 : 1);
            }
            switch (Bag[0])
            {
                case 0:
                    yield return LeftToRight(delay * 0.25f);
                    yield return new WaitForSeconds(delay * 2);
                    break;
                case 1:
                    yield return RightToLeft(delay * 0.25f);
                    yield return new WaitForSeconds(delay * 2 + 1);
                    break;
                case 2:
                    Odd();
                    SideSpear(Random.value < 0.5f);
                    yield return new WaitForSeconds(delay * 2 + 1);
                    break;
                case 3:
                    Even();
                    SideSpear(Random.value < 0.5f);
                    yield return new WaitForSeconds(delay * 2 + 1);
                    break;
            }
            Bag.RemoveAt(0);
        }
        LightningSpearMove.ExternalLockout = false;
    }

    IEnumerator LeftToRight(float delay)
    {
        // 14 spears at x = −4.5 to 2 in steps of 0.5, placed 2 units above this object.
        for (int i = -9; i < 5; i++)
        {
            TopSpear(i * 0.5f);
            yield return new WaitForSeconds(delay);
        }
    }

    IEnumerator RightToLeft(float delay)
    {
        for (int i = -9; i < 5; i++)
        {
            // Mirrored, so x runs from 4.5 down to −2.
            TopSpear(-i * 0.5f);
            yield return new WaitForSeconds(delay);
        }
    }

    void Odd()
    {
        for (int i = -4; i < 9; i++)
        {
            // Adding 10 keeps the operand positive, so % gives 0 or 1; odd picks −3, −1, 1, 3, 5,
            // 7.
            if ((10 + i) % 2 == 1)
            {
                TopSpear(i);
            }
        }
    }
    void Even()
    {
        // Even picks −4, −2, 0, 2, 4, 6, 8.
        for (int i = -4; i < 9; i++)
        {
            if ((10 + i) % 2 == 0)
            {
                TopSpear(i);
            }
        }
    }

    void TopSpear(float x)
    {
        var spear = Instantiate(LightningSpear, transform.position + new Vector3(x, 2, 0), Quaternion.identity);
        Spears.Add(spear.gameObject);
        spear.FromAbove = true;
        spear.Interruptable = false;
        spear.GetComponent<PassiveHitbox>().Sweep = true;
    }

    void SideSpear(bool sweep = false)
    {
        var spear = Instantiate(LightningSpear, transform.position, Quaternion.identity);
        Spears.Add(spear.gameObject);
        spear.Interruptable = false;
        // dir is −1 or 1; the spear faces dir and starts 4 units from the camera on the other
        // side, so dir 1 gives camera x − 4. With sweep false it sits 0.5 higher.
        int dir = Random.Range(0, 2);
        if (dir == 0)
        {
            dir = -1;
        }
        UsefulShit.SetForward(spear.transform, dir);
        float x = Camera.main.transform.position.x + (dir * -4);
        spear.transform.position = new Vector3(x, sweep ? transform.position.y : transform.position.y + 0.5f);
        spear.GetComponent<PassiveHitbox>().Sweep = true;
    }

    public void Reset()
    {
        StopAllCoroutines();
        foreach (var spear in Spears)
        {
            if (spear)
            {
                Destroy(spear);
            }
        }
        // Clears the list and lifts the lockout, so a later Play starts from a clean state.
        Spears.Clear();
        LightningSpearMove.ExternalLockout = false;
    }
}
