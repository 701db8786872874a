/*
 * Raises the water every physics step after a pause. Its speed eases toward the value of the
 * highest marker below the water. It speeds up when the player is far above and slows when the
 * player is close. A full reset restores the start point, and a soft reset puts the water one unit
 * below the player.
 */
using System.Collections.Generic;

using UnityEngine;
public class RisingWater : MonoBehaviour, ResetManager.IOnReset
{
  private Transform player;
  public float pause = 4;
  public float speed = 1;
  private float multiplier = 1;
  public float CatchUp
  {
    // Example: a player 3.25 above the water gives Clamp(1, 0, 2) * 0.5 = 0.5, capped at 1.
    get => Mathf.Clamp(player.position.y - transform.position.y - 2.25f, 0, 2) * 0.5f;
  }
  public float SlowDown
  {
    // A gap of 1 or more gives 1, and a player level with the water gives 0.75.
    get => 1 - Mathf.Clamp(1 + transform.position.y - player.position.y, 0, 1) * 0.25f;
  }
  private Vector3 resetPoint;
  public List<ChangeRisingWaterSpeed> speeds;
  private void Start()
  {
    multiplier = Difficulty.EasyEnemies ? 0.85f : 1;
    ResetManager.Instance.Observers.Add(this);
    resetPoint = transform.position;
    ResetManager.Instance.OnSoftReset += Instance_OnSoftReset;
    player = FindObjectOfType<PlatformingController>().transform;
    // Ascending height order lets SpeedFor stop at the first marker above the water.
    speeds.Sort((a, b) => a.transform.position.y < b.transform.position.y ? -1 : 1);
  }

  /// <summary>
  /// Returns the speed of the highest marker below the water's own y, or 1 if none is below.
  /// </summary>
  private float SpeedFor(float y)
  {
    float speed = 1;
    foreach(ChangeRisingWaterSpeed marker in speeds)
    {
      if(marker.transform.position.y < transform.position.y)
      {
        speed = marker.speed;
      }
      else
      {
        return speed;
      }
    }
    return speed;
  }

  private void Instance_OnSoftReset()
  {
    transform.position = new Vector3(0, player.position.y-1, 0);
    pause = 2.5f;
  }

  private void FixedUpdate()
  {
    // Speed moves at most 0.05 per step, so going from 1 to 2 takes 20 steps.
    speed = Mathf.Clamp(SpeedFor(transform.position.y), speed - 0.05f, speed + 0.05f);
    if (pause > 0)
    {
      pause -= Time.deltaTime;
      return;
    }
    transform.position += new Vector3(0, (speed + CatchUp) * Time.fixedDeltaTime * multiplier * SlowDown, 0);
  }

  void ResetManager.IOnReset.Reset()
  {
    transform.position = resetPoint;
    pause = 4;
  }

  private void OnDestroy()
  {
    ResetManager.Instance.OnSoftReset -= Instance_OnSoftReset;
  }
}
