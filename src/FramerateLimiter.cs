using UnityEngine;

public class FramerateLimiter : MonoBehaviour
{
    public int targetFramerate = 60;

    // Start is called before the first frame update
    void Start()
    {
        // Applied once at Start. Editing targetFramerate afterwards has no effect.
        Application.targetFrameRate = targetFramerate;
    }
}
