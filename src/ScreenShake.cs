/*
 * Static entry points that feed trauma, rumble and wobble into the single ScreenShake registered
 * in Awake. Shake keeps the larger trauma.
 */
using UnityEngine;

public class ScreenShake : Shake
{
    static ScreenShake _instance;
    public static ScreenShake Instance{
        get=>_instance;
    }
    void Awake(){
        _instance = this;
    }

    public static void Shake(float trauma){
        _instance.Trauma = Mathf.Max(trauma, _instance.Trauma);
        if(trauma > 0.5f)
            Quake(trauma - 0.4f);
    }
    public static void Wobble(float drunk){ _instance.Drunk = drunk; }
    public static void Quake(float power){
        // Power 0.2 on rumble 0.4 gives max(0.4, 0.5) = 0.5.
        _instance.Rumble = Mathf.Max(power + _instance.Rumble * 0.5f, power * 0.5f + _instance.Rumble);
    }
    public static void DirectionalShake(Vector2 direction){
        _instance.StartWobble(direction);
    }

    public static void Shake(float trauma, Vector2 sourceLocation){
        // 8 units across or 4 up count as distance 1; below 1 gives full trauma, below 1.4 scales
        // it down to 0.1 times, farther gives nothing.
        float distance = Mathf.Max(Mathf.Abs(sourceLocation.x - _instance.transform.position.x) / 8, Mathf.Abs(sourceLocation.y - _instance.transform.position.y) / 4);
        if(distance < 1){
            Shake(trauma);
            return;
        }
        if(distance < 1.4f)
            Shake(trauma * (1.5f - distance));
    }


}
