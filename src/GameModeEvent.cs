/*
 * Invokes OnGameMode once at Start if the current game mode equals Mode.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameModeEvent : MonoBehaviour
{
    public GameMode.Mode Mode;
    public UnityEvent OnGameMode;
    void Start()
    {
        if(GameMode.Current == Mode)
            OnGameMode.Invoke();
    }
}
