/*
 * Unlocks the Steam achievement named by AchivementID when a 2D collider enters this object's
 * trigger, then disables this component.
 */
using UnityEngine;


public class AchievePlz : MonoBehaviour
{
    public string AchivementID;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        UnlockAchivement();
    }

    public void UnlockAchivement()
    {
        SteamAchivement.Instance.Unlock(AchivementID);
        this.enabled = false;
    }
}
