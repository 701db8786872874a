/*
 * Draws a value as a row of heart images, each holding Sprites.Count - 1 units shown through
 * Sprites. Setmax sizes the row to cover the maximum, SetCurrent picks a sprite for each heart,
 * and SetScale does both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeartDisplay : MonoBehaviour, IResourceDisplay
{
    public List<Sprite> Sprites;
    public List<Image> Hearts;

    void SetHeartCount(int hearts)
    {
        if (hearts < Hearts.Count)
        {
            // Stops at index 1, so the first heart always stays as the template for cloning.
            for (int i = Hearts.Count - 1; i >= hearts && i > 0; i--)
            {
                Destroy(Hearts[i].gameObject);
                Hearts.RemoveAt(i);
            }
        }
        else if (hearts > Hearts.Count)
        {
            int num = hearts - Hearts.Count;
            for (int i = 0; i < num; i++)
            {
                var heart = Instantiate(Hearts[0]);
                heart.transform.SetParent(transform);
                Hearts.Add(heart);
                // SetParent keeps the world transform, so the scale is reset to one afterwards.
                heart.transform.localScale = Vector3.one;
                heart.transform.rotation = Hearts[0].transform.rotation;
            }
        }
    }
    int current;
    public void SetScale(int current, int max)
    {
        this.current = current;
        Setmax(max);
    }
    public void SetCurrent(int current)
    {
        current = current < 0 ? 0 : current;
        this.current = current;
        int maxCount = Sprites.Count - 1;
        for (int i = 0; i < Hearts.Count; i++)
        {
            // Integer division gives the index of the partly filled heart: with 4 units per heart
            // and current 6, heart 0 is full, heart 1 gets Sprites[2], and heart 2 is empty.
            if (current / maxCount > i)
            {
                Hearts[i].sprite = Sprites[maxCount];
            }
            else if (current / maxCount < i)
            {
                Hearts[i].sprite = Sprites[0];
            }
            else
            {
                Hearts[i].sprite = Sprites[current - i * maxCount];
            }
        }


    }
    public void Setmax(int max)
    {
        float maxCount = Sprites.Count - 1;
        // Rounds up so a partial heart is drawn: max 10 at 4 units gives 3 hearts.
        SetHeartCount(Mathf.CeilToInt(max / maxCount));
        SetCurrent(current);
    }
}
