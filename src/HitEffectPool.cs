/*
 * Static entry point that spawns a hit effect by type name. Sweep plays a pooled FX clip. Low, big
 * and srk instantiate their prefabs, and any other name falls back to the small prefab.
 */
using UnityEngine;

public class HitEffectPool : MonoBehaviour
{
    public GameObject Small;
    public GameObject Big;
    public GameObject Low;
    public GameObject SRK;
    public FXClip Sweep;
    static HitEffectPool _instance;
    private void Awake()
    {
        _instance = this;
    }

    public static void PlayHitEffectAt(string type, Vector2 point, int forward)
    {
        // Only this check ignores case; the other names must be lower case, so "Big" gets the
        // small effect.
        if (type.ToLower() == "sweep")
        {
            FXClipPool.Play(point, _instance.Sweep, forward);
            return;
        }

        // Instances made here are not destroyed by this method.
        var obj = Instantiate(type == "low" ? _instance.Low : type == "big" ? _instance.Big : type == "srk" ? _instance.SRK : _instance.Small);
        obj.transform.position = point;
        UsefulShit.SetForward(obj.transform, forward);
    }
}
