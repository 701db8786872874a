/*
 * Gives the sprite renderer a random sprite from Sprites at start. Sprites needs at least one
 * entry.
 */
using UnityEngine;

public class RandomCrapScript : MonoBehaviour
{
    public bool weighted = true;
    public Sprite[] Sprites;
    // Start is called before the first frame update
    void Start()
    {
        int index = 0;
        if (weighted)
        {
            // Each further index has a 40% chance: index 0 comes up 60% of the time, index 1 24%,
            // and the last takes the remainder.
            while (UnityEngine.Random.value < .4f && index < Sprites.Length - 1)
                index++;
        }
        else
        {
            index = UnityEngine.Random.Range(0, Sprites.Length);
        }
        GetComponent<SpriteRenderer>().sprite = Sprites[index];
    }


}
