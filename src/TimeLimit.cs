using UnityEngine;

/// <summary>
/// The arcade countdown. It runs on game time, so it stops while paused; at zero the run ends as it
/// does at the level's end, through EndItAll, and ArcadeScoring counts the score.
/// </summary>
public class TimeLimit : MonoBehaviour
{
    [SerializeField] float seconds = 300;
    public float TimeLeft { get; private set; }

    void Start()
    {
        TimeLeft = seconds;
    }

    void Update()
    {
        if (TimeLeft <= 0) return;
        TimeLeft = Mathf.Max(0, TimeLeft - Time.deltaTime);
        if (TimeLeft == 0)
            gameObject.AddComponent<EndItAll>();
    }
}
