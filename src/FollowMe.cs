/*
 * While enabled, takes over the player's input and walks the player toward this object's x
 * position. It presses jump when this object is more than one unit higher and the player is
 * grounded. Disabling the component hands input back.
 */
using UnityEngine;

public class FollowMe : MonoBehaviour
{
    PlatformingController player;
    InputToken token;
    float jumpTime;

    private void Awake()
    {
        player = FindObjectOfType<PlatformingController>();
        // The token is taken once in Awake and reused every frame to feed direction and jump
        // presses.
        token = player.GetComponent<NewInputSystem>().Token;
    }

    private void OnEnable()
    {
        player.GetComponent<NewInputSystem>().BlockInput = true;
    }

    private void OnDisable()
    {
        player.GetComponent<NewInputSystem>().BlockInput = false;
    }

    private void Update()
    {
        var distance = transform.position.x - player.transform.position.x;
        // Scaling by 3 gives full input beyond a third of a unit and slows down closer in: 0.2
        // units away gives 0.6.
        var direction = Mathf.Clamp(distance * 3, -1, 1);

        token.SetDirection(new Vector2(direction, 0));

        if (transform.position.y - player.transform.position.y > 1
            && player.Grounded && jumpTime < Time.timeSinceLevelLoad)
        {
            token.PressJump();
            // Blocks another press for 0.25 s, even if Grounded still reads true during that time.
            jumpTime = Time.timeSinceLevelLoad + 0.25f;
        }
    }
}
