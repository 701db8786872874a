/*
 * Timed pillar spell. Start plays a ground shake, quakes the screen and plays StartAudio. Each
 * physics step then spawns dust and the pillar at their frames and enables the hitbox for
 * HitDuration steps. It destroys itself after LifeTime, or earlier if the caster flinches before
 * SpellCompletedFrame.
 */
using UnityEngine;

public class StonePillar : MonoBehaviour, IAttackSpawnedObject
{
    public Mobile Caster;
    public FXClip GroundShake;
    public FXClip Dust;
    public int DustSpawnFrame;
    public int SpellCompletedFrame;
    public FXClip Pillar;
    public int PillarSpawnFrame;
    public PassiveHitbox HitBox;
    public int HitFrame;
    public int HitDuration;
    public int LifeTime;
    public GameObject Source { get; set; }

    public GameObject Target { get; set; }
    public AudioClip StartAudio;
    public AudioClip ProjectileAudio;
    int frame;

    void Start()
    {
        // Replaces Caster from Source, so Source must be set before Start.
        Caster = Source.GetComponent<Mobile>();
        
        FXClipPool.Play(transform.position, GroundShake, transform.Forward());
        ScreenShake.Quake(0.5f);
        AudioPool.PlaySound(transform.position, StartAudio, 1, 1);
    }
    private void FixedUpdate()
    {
        if(frame < SpellCompletedFrame && Caster != null)
        if (Caster.Flinching)
        {
            Kill();
            return;
        }
        if(frame == DustSpawnFrame && Dust != null)
        {
            FXClipPool.Play(transform.position, Dust, -transform.Forward());
        }
        if(frame == PillarSpawnFrame)
        {
            AudioPool.PlaySound(transform.position, ProjectileAudio, 1, 1);
            FXClipPool.Play(transform.position, Pillar, transform.Forward());
        }
        if(frame == HitFrame)
        {
            ScreenShake.Shake(0.5f);
            HitBox.Activate();
        }
        // With HitFrame 10 and HitDuration 4, the hitbox is on from step 10 to step 13.
        if(frame == HitFrame + HitDuration)
        {
            HitBox.Deactivate();
        }
        if(frame > LifeTime)
        {
            Kill();
        }
        frame++;
    }
    void Kill()
    {
        Destroy(gameObject);
    }
}
