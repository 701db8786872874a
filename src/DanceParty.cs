/*
 * Sets the Animator's Dancing flag when the player toggles crouch rapidly. Each press or release
 * of down adds 0.5 to a meter that drains one unit per second and is clamped to 0 through 5.
 * Dancing shows while the meter is above 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DanceParty : MonoBehaviour
{
    private InputToken PlayerInputToken;
    public Animator Animator;
    private float dancePower;
    private bool crouch;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return null;
        PlayerInputToken = FindObjectOfType<NewInputSystem>().Token;
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerInputToken == null) return;
        if (crouch != (PlayerInputToken.CurrentDirection.y == -1)) {
            crouch = !crouch;
            dancePower += 0.5f;
        }
        dancePower -= Time.deltaTime;
        dancePower = Mathf.Clamp(dancePower, 0, 5);
        Animator.SetBool("Dancing", dancePower > 3);
    }
}
