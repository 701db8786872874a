/*
 * Steps through Text one entry per successful bubble, staying on the last entry at the end. Later
 * on, it can make the parent Animator look back at a player standing to its left.
 */
using UnityEngine;
public class SilverInterctableTalk : Interactable
{
    int count;
    [TextArea]
    public string[] Text;
    // Start is called before the first frame update
    void Start()
    {
        OnInteract += StartDialogue; ;
    }

    void StartDialogue()
    {
        if (FindObjectOfType<SpeechBubbler>().Run(gameObject, Text[count]))
        {
            count += 1;
            count = count < Text.Length ? count : Text.Length - 1;
            // count is already advanced and clamped here. With 4 texts, showing Text[1] makes
            // count 2 and enables the check. With 2 texts, count stays 1 and the check never runs.
            if(count >1)
            if(FindObjectOfType<PlatformingController>().transform.position.x < transform.position.x)
                    GetComponentInParent<Animator>().SetTrigger("LookBack");

        }
    }
}
