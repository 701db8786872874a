/*
 * Teleport destination; TeleportMove uses LowHealth points only below 25% HP.
 */
using UnityEngine;

public class TeleportPoint : MonoBehaviour
{
    public bool LowHealth;
}
