/*
 * Keeps the target object hidden by deactivating it again every frame.
 */
using UnityEngine;

public class SupressMenu : MonoBehaviour
{

    public GameObject SupressThis;
    void Update()
    {
        SupressThis.gameObject.SetActive(false);
    }
}
