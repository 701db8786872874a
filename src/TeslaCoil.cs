/*
 * A timed hazard that loops charge stages on two glow effects and then enables a bolt to a second
 * coil. The loop starts on enable and stops on disable. Each cycle is 150 fixed steps: 25 low, 25
 * high, then bolt and rest of 35 and 65, or 50 and 50 on hard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class TeslaCoil : MonoBehaviour
{
  public FXClipLoop GlowAnimation1;
  public FXClipLoop GlowAnimation2;
  public GameObject LightningBolt;
  public GameObject SecondCoil;
  public FXClip lowCharge;
  public FXClip highCharge;
  public FXClip disCharge;
  public float offset;

  private void OnDrawGizmosSelected()
  {
    // In the editor, the bolt is placed midway between the coils and sized by the second coil's
    // local y.
    LightningBolt.transform.position = Vector3.Lerp(transform.position, SecondCoil.transform.position, 0.5f);
    SpriteRenderer renderer = LightningBolt.GetComponent<SpriteRenderer>();
    BoxCollider2D boxCollider = LightningBolt.GetComponent<BoxCollider2D>();
    float length = SecondCoil.transform.localPosition.y;
    renderer.size = new Vector2(0.5f, length);
    boxCollider.size = new Vector2(0.35f, length);
  }

  private void OnEnable()
  {
    GlowAnimation1.gameObject.SetActive(false);
    GlowAnimation2.gameObject.SetActive(false);
    LightningBolt.SetActive(false);
    StartCoroutine(CycleRoutine());
  }

  private void OnDisable()
  {
    StopAllCoroutines();
  }

  private IEnumerator CycleRoutine()
  {
    // offset is a fraction of the 150-step cycle, so 0.5 delays the start by 75 steps.
    yield return WaitFrames((int)(offset * 150));
    while (true)
    {
      SetGlow(1);
      yield return WaitFrames(25);
      SetGlow(2);
      yield return WaitFrames(25);
      SetGlow(3);
      LightningBolt.SetActive(true);
      yield return WaitFrames(Difficulty.HardEnemies?50:35);
      LightningBolt.SetActive(false);
      SetGlow(0);
      yield return WaitFrames(Difficulty.HardEnemies ? 50 : 65);
    }
  }

  /// <summary>
  /// Waits by counting fixed updates, not seconds.
  /// </summary>
  private IEnumerator WaitFrames(int frames)
  {
    for (int i = 0; i < frames; i++)
    {
      yield return new WaitForFixedUpdate();
    }
  }

  /// <summary>
  /// Charge 0 hides the glows, and charges 1, 2 and 3 play the low, high and discharge clips.
  /// </summary>
  private void SetGlow(int charge)
  {
    GlowAnimation1.gameObject.SetActive(charge>0);
    GlowAnimation2.gameObject.SetActive(charge > 0);
    FXClip clip = lowCharge;
    if(charge==2)
    {
      clip = highCharge;
    }
    if(charge==3)
    {
      clip = disCharge;
    }
    GlowAnimation1.Play(clip, null,0);
    GlowAnimation2.Play(clip, null, 0);
  }
}
