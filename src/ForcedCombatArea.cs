/*
 * Runs a locked arena fight. Entering the trigger counts the living enemies from the linked
 * spawners, may close the walls, may lock the camera and side colliders, and shows a combined
 * health bar. Each spawner kill lowers the count, and at zero EndCombat reopens everything and
 * spawns the reward. While the fight is active, Update sums the spawners' health into HPLeft and
 * MaxHP, which also select the portrait. A soft reset ends the fight only if the player stands
 * beyond a wall, and it marks the area spoiled so the walls stay open until the next full Reset.
 */
using UnityEngine;
using UnityEngine.Events;
public class ForcedCombatArea : MonoBehaviour, ResetManager.IOnReset, IHealth, IPortraitSource
{
  public bool OnceOnly;
  public float extraWidth;
  public GameObject Wall;
  public GameObject WallLeft;
  public EnemySpawner[] enemies;
  public GameObject Reward;
  private GameObject OldReward;
  private bool ChallengeIsActive;
  private int ActiveMembers;
  private bool spoiled;
  public UnityEvent OnComplete;
  public UnityEvent OnCombatStart_UE;
  public UnityEvent OnFail_UE;

  public int HPLeft { get; set; }

  public int MaxHP { get; set; }
  public int BonusHealthLeft { get => 0; }
  public float HPPercent => HPLeft / (float)MaxHP;

  public Sprite Portrait{
    // Maps remaining health onto the sprite list. Example: 5 sprites at 60% gives RoundToInt(0.6 *
    // 4 = 2.4) = 2.
    get => (HealthSprites.Length==0)?null:HealthSprites[Mathf.RoundToInt(HPPercent*(HealthSprites.Length-1))];}

  private void Start()
  {
    foreach (EnemySpawner spawner in enemies)
    {
      spawner.OnKill += Enemy_OnKill;
    }
    
    ResetManager.Instance.Observers.Add(this);
    ResetManager.Instance.OnSoftReset += SoftReset;
    BuildBorders();
  }
  public bool ArenaLock = true;
  public float WallDistance = 4;
  private GameObject borders;
  public Sprite[] HealthSprites;
  
  private void Update()
  {
    if (ChallengeIsActive)
    {
      // The totals are rebuilt from scratch on each frame of an active fight and keep their last
      // values afterwards.
      HPLeft = 0;
      MaxHP = 0;
      foreach(EnemySpawner spawner in enemies)
      {
        HPLeft += spawner.HPLeft;
        MaxHP += spawner.MaxHP;
      }
    }
  }
  private void BuildBorders()
  {
    borders = new GameObject();
    // The two side colliders start inactive and only block movement once StartCombat enables them.
    borders.gameObject.SetActive(false);
    borders.transform.position = transform.position;
    borders.transform.parent = transform;
    // The colliders sit 5.5 + extraWidth/2 units to each side, so an extraWidth of 3 puts them 7
    // units out.
    GameObject collider = new GameObject { transform = { parent = borders.transform, position = transform.position + Vector3.right * (5.5f + extraWidth / 2) }, layer = 8 };
    BoxCollider2D colliderComponent = collider.AddComponent<BoxCollider2D>();
    colliderComponent.size = new Vector2(1, 10);
    GameObject collider2 = new GameObject { transform = { parent = borders.transform, position = transform.position + Vector3.left * (5.5f + extraWidth / 2) }, layer = 8 };
    BoxCollider2D colliderComponent2 = collider2.AddComponent<BoxCollider2D>();
    colliderComponent2.size = new Vector2(1, 10);

  }

  private void OnDisable()
  {
    ResetManager.Instance.OnSoftReset -= SoftReset;
  }
  private void OnTriggerEnter2D(Collider2D collision)
  {
    // A zero or lower count means no fight is running, so a trigger entry during a fight does not
    // restart it.
    if (ActiveMembers <= 0)
    {
      StartCombat();
    }
  }

  private void Enemy_OnKill()
  {
    ActiveMembers--;
    if (ActiveMembers == 0)
    {
      EndCombat();
    }
  }

  private void StartCombat()
  {
    if(!enabled)
    {
      return;
    }
    // Only living enemies are counted, and with none alive nothing happens.
    int count = 0;
    for(int i = 0; i < enemies.Length; i++)
    {
      if(enemies[i].IsAlive)
      {
        count++;
      }
    }
    if (count > 0)
    {
      ActiveMembers = count;
      ChallengeIsActive = true;
      if (Wall && !spoiled)
      {
        Close();
      }
      if (ArenaLock)
      {
        borders.SetActive(true);
        FindObjectOfType<CameraFollow>().StartArena(transform.position, extraWidth);
        // ArenaBorders is focused only for arenas with no extra width.
        if (extraWidth == 0)
        {
          ArenaBorders.Instance.FocusAt(transform.position);
        }
      }
      OnCombatStart_UE?.Invoke();
      // This area is passed for both arguments, since it implements both IHealth and
      // IPortraitSource.
      FindObjectOfType<BossHealth>().Show(this, this);
    }
  }

  private void EndCombat()
  {
    // Reset also calls this when no fight is running, so only the completion work is guarded.
    // Walls, camera, borders and health bar are cleaned up in every case.
    if (ChallengeIsActive && ActiveMembers == 0)
    {
      if (OnceOnly || Difficulty.EasyEnemies)
      {
        foreach (EnemySpawner spawner in enemies)
        {
          spawner.Blocked = true;
        }
        // Disabling the trigger prevents the fight from starting again.
        GetComponent<Collider2D>().enabled = false;
      }
      if (Reward)
      {
        OldReward = Instantiate(Reward, transform.position, Quaternion.identity);
      }
      OnComplete.Invoke();
    }
    if (Wall)
    {
      Open();
    }
    FindObjectOfType<CameraFollow>().StopArena();
    ArenaBorders.Instance.Hide();

    ChallengeIsActive = false;
    borders.SetActive(false);
    FindObjectOfType<BossHealth>().Hide();
  }

  public void SoftReset()
  {
    // Soft resets are ignored when the member count is zero.
    if(ActiveMembers == 0)
    {
      return;
    }
    PlatformingController player = FindObjectOfType<PlatformingController>();
    // The player being left of WallLeft or right of Wall means they are outside the arena.
    if(WallLeft&&player.transform.position.x <WallLeft.transform.position.x ||
      Wall && player.transform.position.x > Wall.transform.position.x)
    {
      Reset();
      spoiled = true;
    }
  }

  public void Reset()
  {
    if (ChallengeIsActive)
    {
      OnFail_UE?.Invoke();
    }
    EndCombat();
    spoiled = false;
    Debug.Log("Reset!");
    ActiveMembers = 0;
    ChallengeIsActive = false;
    // With OnceOnly set, the spawned reward survives resets.
    if (OldReward && !OnceOnly)
    {
      Destroy(OldReward);
    }
  }
  /// <summary>
  /// Each wall is opened through its Door if it has one, and otherwise the wall is deactivated.
  /// Wall must be set, which callers check first.
  /// </summary>
  public void Open()
  {

    Door door = Wall.GetComponent<Door>();
    if (door)
    {
      door.Open();
    }
    else
    {
      Wall.SetActive(false);
    }
    if (WallLeft)
    {
      door = WallLeft.GetComponent<Door>();
      if (door)
      {
        door.Open();
        return;
      }
      WallLeft.SetActive(false);
    }
  }
  /// <summary>
  /// This mirrors Open: each wall is closed through its Door if present, and otherwise the wall is
  /// activated.
  /// </summary>
  public void Close()
  {
    Door door = Wall.GetComponent<Door>();
    if (door)
    {
      door.Close();
    }
    else
    {
      Wall.SetActive(true);
    }
    if (WallLeft)
    {
      door = WallLeft.GetComponent<Door>();
      if (door)
      {
        door.Close();
        return;
      }
      WallLeft.SetActive(true);
    }
  }
}
