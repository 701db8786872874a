using System;
using UnityEngine;

/// <summary>
/// The coin pickup that adds to the held money when picked up.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class Coin : Mobile
{
    private void Start()
    {
        // rand ranges 0.8 to 1.2; a low rand gives a higher toss, 5/0.8 = 6.25 versus 5/1.2 ≈
        // 4.17.
        float rand = UnityEngine.Random.value * .4f + .8f;
        HMomentum = .7f - UnityEngine.Random.value * 1.4f*rand;
        VMomentum = 5/rand;
        base.Start();
    }

    private void FixedUpdate()
    {
        base.FixedUpdate();

        if(Grounded)
            HMomentum*=.95f;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Any trigger contact collects the coin, regardless of which collider entered.
        Destroy(gameObject);
        MoneyCounter.Held++;
    }
}
