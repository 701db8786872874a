using UnityEngine;

public class DifficultySetup : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (Difficulty.LowHealth) {
            // Runs once at scene start, so it only lowers the cap; current HP is not touched here.
            FindObjectOfType<PlatformingController>().GetComponent<Health>().MaxHP = 8;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
