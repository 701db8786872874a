/*
 * Tests the pooled sprite effects and the animation sample. Clip makes an FXClip of named frames,
 * and Pool makes an FXClipPool whose effects are its children. The tests trace the frames an
 * effect shows, its placement, facing and sorting order, and its return to the pool. They also
 * check reuse, delayed starts and following a target, and that PlayAnimationSample replays its
 * clip when re-enabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class J43_VisualEffects : GameTest
{
    /// <summary>
    /// Frames carry names and the clip's sorting order is 5, so both can be read back from the
    /// renderer.
    /// </summary>
    static FXClip Clip(params string[] frames)
    {
        var clip = ScriptableObject.CreateInstance<FXClip>();
        clip.sprites = frames.Select(n => { var s = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero); s.name = n; return s; }).ToArray();
        clip.sortingOrder = 5;
        return clip;
    }

    static FXClipPool Pool()
    {
        var go = Inactive("FX");
        var pool = go.AddComponent<FXClipPool>();
        pool.prefab = Host.Prefab("Spark");
        pool.prefab.AddComponent<SpriteRenderer>();
        pool.prefab.AddComponent<FXClipPlayer>();
        go.SetActive(true);
        return pool;
    }

    [Fact]
    public void J43_hit_sweep_plays_its_frames_then_returns_to_the_pool()
    {
        var pool = Pool();
        var go = Inactive("Hits");
        var hits = go.AddComponent<HitEffectPool>();
        hits.Sweep = Clip("a", "b", "c");
        hits.Small = Host.Prefab("Small");
        hits.Big = Host.Prefab("Big");
        go.SetActive(true);
        Host.Step(1);
        HitEffectPool.PlayHitEffectAt("Sweep", new Vector2(2, 1), -1);
        var spark = pool.transform.GetChild(0);
        var sr = spark.GetComponent<SpriteRenderer>();
        var frames = new List<string>();
        // Records each change of sprite over 20 frames, so the list is the order of frames shown.
        for (int i = 0; i < 20; i++)
        {
            if (sr.sprite && (frames.Count == 0 || frames[^1] != sr.sprite.name)) frames.Add(sr.sprite.name);
            Host.Step(1);
        }
        Assert.Equal(new[] { "a", "b", "c" }, frames);
        Assert.Equal(new Vector3(2, 1), spark.position);
        // The -1 passed to the call is the facing the spark must take.
        Assert.Equal(-1, spark.Forward());
        Assert.Equal(5, sr.sortingOrder);
        // After its last frame the spark is switched off, back in the pool.
        Assert.False(spark.gameObject.activeSelf);
        // The name is lower-case here, yet the Big prefab's instance is found and placed.
        HitEffectPool.PlayHitEffectAt("big", new Vector2(4, 0), 1);
        var big = Object.FindObjectsOfType<Transform>().Single(t => t.name.StartsWith("Big"));
        Assert.Equal(1, big.Forward());
        Assert.Equal(new Vector3(4, 0), big.position);
    }

    [Fact]
    public void Animation_sample_plays_its_clip_again_when_enabled_again()
    {
        var go = Inactive("Sample");
        var animator = go.AddComponent<Animator>();
        var clip = go.AddComponent<PlayAnimationSample>().clip = new AnimationClip { length = 1 };
        go.SetActive(true);
        Host.Step(1);
        go.SetActive(false);
        go.SetActive(true);
        Host.Step(1);
        // Re-enabling must hand the same clip to the animator again.
        Assert.Same(clip, animator.graphClip);
    }

    [Fact]
    public void Pool_reuses_finished_effects_and_takes_delayed_ones_late()
    {
        var pool = Pool();
        Host.Step(1);
        FXClipPool.Play(Vector3.zero, Clip("a", "b"));
        FXClipPool.Play(Vector3.one, Clip("x"), 1, null, 0, 2);
        Assert.Equal(2, pool.ActiveObjects);
        Host.Run(0.5f);
        // By half a second both short clips have finished and nothing is active.
        Assert.Equal(0, pool.ActiveObjects);
        var target = new GameObject("Target").transform;
        FXClipPool.Play(Vector3.right, Clip("d", "e", "f", "g"), 1, target, 0.2f);
        Host.Run(0.1f);
        // The 0.2-second delay keeps this play inactive at 0.1 seconds; by 0.25 seconds it is
        // active.
        Assert.Equal(0, pool.ActiveObjects);
        Host.Run(0.15f);
        Assert.Equal(1, pool.ActiveObjects);
        // Still two children, so a finished spark was reused instead of a new one made.
        Assert.Equal(2, pool.transform.childCount);
        var spark = pool.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf);
        Assert.Equal("d", spark.GetComponent<SpriteRenderer>().sprite.name);
        target.position = new Vector3(0, 3);
        Host.Step(1);
        // Played at (1, 0) while the target was at the origin, so when the target moves to (0, 3)
        // the spark keeps its offset and lands at (1, 3).
        Assert.Equal(new Vector3(1, 3), spark.position);
        Assert.Equal(Vector3.one, spark.localScale);
    }
}
