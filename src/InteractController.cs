/*
 * While the controlled mobile can act, checks each frame for an Interactable under it and shows a
 * marker there. On up input it calls Interact, then waits 0.33 seconds before checking again.
 */
using UnityEngine;

public class InteractController : MonoBehaviour, IControllable
{
    public GameObject marker;
    public PlatformingController Mobile {get; set;}

    public bool OverInteractable { get; private set; }
    float useableWhen;

    /// <summary>
    /// Needs Mobile, set in Start, and InputToken, assigned from outside; a paused game (timeScale
    /// 0) also blocks interaction.
    /// </summary>
    bool CanDo { get { return Mobile.InControl && Mobile.Grounded && !Mobile.Suspend && useableWhen < Time.timeSinceLevelLoad && Time.timeScale > 0; } }

    public InputToken InputToken { get; set; }
    private void Start() {
        Mobile = GetComponent<PlatformingController>();
    }
    void Update()
    {

        if(CanDo)
        {
            // A zero-distance cast works as an overlap test of a 1x1 box at the mobile's position.
            var overlap = Physics2D.BoxCast(transform.position, new Vector2(1,1), 0, Vector2.zero,0, LayerMask.GetMask(new string[] {"Interactable"}));
        
            OverInteractable = overlap && overlap.collider.GetComponentInChildren<Interactable>(false) != null;
            marker.SetActive(OverInteractable);
            if(overlap)
                marker.transform.position = overlap.transform.position;
            if(InputToken.Vertical > 0.5f && OverInteractable) 
            {
                 overlap.transform.GetComponentInChildren<Interactable>(false).Interact();
                 useableWhen = Time.timeSinceLevelLoad + 0.33f;
            }
        }
        else
        {
            OverInteractable = false;
            marker.SetActive(false);
        }
    }
}
