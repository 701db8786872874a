/*
 * When a collider enters the trigger, that object's PlatformingController is disabled for 0.9, and
 * SceneTransitionManager is asked to load SceneName at the named Entrance.
 */
using UnityEngine;

public class SceneTransition : MonoBehaviour
{
    public string SceneName;
    public string Entrance = "1";

    public string SceneNameProperty
    {
        get => SceneName;
        set => SceneName = value;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        collision.GetComponent<PlatformingController>().Disable = 0.9f;
        SceneTransitionManager.Instance.StartTransition(SceneName, Entrance);
    }
}
