/*
 * Watches key presses for up, up, down, down, left, right, left, right and invokes OnCode when the
 * sequence completes. count holds how many keys have matched so far.
 */
using UnityEngine;
using UnityEngine.Events;

public class KonamiCode : MonoBehaviour
{
    public UnityEvent OnCode;
    int count;

    // Update is called once per frame
    void Update()
    {
        if(count == 0 && Input.GetKeyDown(KeyCode.UpArrow))
        {
            count++;
        }
        else if(count == 1 && Input.GetKeyDown(KeyCode.UpArrow))
        {
            count++;
        }
        else if(count == 2 && Input.GetKeyDown(KeyCode.DownArrow))
        {
            count++;
        }
        else if(count == 3 && Input.GetKeyDown(KeyCode.DownArrow))
        {
            count++;
        }
        else if(count == 4 && Input.GetKeyDown(KeyCode.LeftArrow))
        {
            count++;
        }
        else if(count == 5 && Input.GetKeyDown(KeyCode.RightArrow))
        {
            count++;
        }
        else if(count == 6 && Input.GetKeyDown(KeyCode.LeftArrow))
        {
            count++;
        }
        else if(count == 7 && Input.GetKeyDown(KeyCode.RightArrow))
        {
            // The count is reset before invoking, so the sequence can be entered again.
            count = 0;
            OnCode?.Invoke();
        }
        else if(Input.anyKeyDown)
        {
            // Any other key resets to zero, and that key is not counted as a new first up arrow.
            count = 0;
        }
    }
}
