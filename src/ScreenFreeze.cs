/*
 * Hit-stop: Freeze creates one persistent ScreenFreeze object on first use, and its Update holds
 * Time.timeScale at 0 until the duration runs out, then restores GameSpeed.
 */
using UnityEngine;
 
public class ScreenFreeze : MonoBehaviour {
    // Singleton Instance
    static ScreenFreeze _instance;
    
    // The duration of the effect
    float duration;
 
    void Start(){
        DontDestroyOnLoad(gameObject);
    }

    public static float GameSpeed{get;set;} = 1;
    public static void Freeze(int frames) {
        if (frames == 0) return;
        //initialize
        if(!_instance) {
            // GameSpeed records the timescale only when the object is first created.
            GameSpeed = Time.timeScale;
            GameObject go = new GameObject("Screen Freeze");
            _instance = go.AddComponent<ScreenFreeze>();
        }
        
        // Frames count at 60 per second, so 9 frames give 0.15 seconds; a longer pending freeze is
        // kept rather than shortened.
        float d = ((float)frames)/(60f);
        //set freeze duration
        _instance.duration = Mathf.Max(d, _instance.duration);
    }
    //freeze, then slams back into former timescale
    void Update() {
        if (duration > 0) {
            Time.timeScale = 0;
            // Unscaled time is used because scaled time stops at timeScale 0.
            duration -= Time.unscaledDeltaTime;
        }
        else {
            Time.timeScale = GameSpeed;
        }
    }
}
