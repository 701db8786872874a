/*
 * Shows Texts one bubble per interaction, advancing index only when SpeechBubbler.Run reports
 * success.
 */
using UnityEngine;
using UnityEngine.Events;
public class InteractableMultiDialogue : Interactable
{
    int index = 0;
    public string[] Texts;
    public UnityEvent OnReachFinal;
    bool play = true;
    public bool loopLast = false;
    void Start()
    {
     
        OnInteract += StartDialogue; ;
    }

    void StartDialogue()
    {
        if (play && FindObjectOfType<SpeechBubbler>().Run(gameObject, Texts[index]))
        {
            index += 1;

        }
        // Once past the end, index is pinned to the last text and OnReachFinal fires on every
        // later interaction. For example, with 3 texts index reaches 3 and is set back to 2. If
        // loopLast is false, play turns false and no further text is shown.
        if(index >= Texts.Length || !play)
        {
            play =loopLast;
            index  = Texts.Length -1;
            OnReachFinal?.Invoke();
           
            

        }
    
        

    }

  
}
