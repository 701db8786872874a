/*
 * Moves this object by vector per second in local space, five times as fast while any key or mouse
 * button is held.
 */
using UnityEngine;

public class AutoTranslate : MonoBehaviour
{
    public Vector2 vector;
    void Update()
    {
        if(Input.anyKey)
            transform.Translate(vector * Time.deltaTime * 5f);
        else 
            transform.Translate(vector * Time.deltaTime);


    }

}
