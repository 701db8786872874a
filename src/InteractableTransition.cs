using UnityEngine;

public class InteractableTransition : Interactable
{
    public string targetScene;
    public string targetEntrance;

    // Start is called before the first frame update
    void Start()
    {
        OnInteract += Transition;
    }


   /// <summary>
   /// Both names go unchanged to the shared transition manager.
   /// </summary>
   void Transition()
    {
        SceneTransitionManager.Instance.StartTransition(targetScene, targetEntrance);
	}
}
