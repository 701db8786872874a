/*
 * Keeps a detached kinematic trigger on a Mobile and records which other BodyPush triggers overlap
 * it. GetPush turns the first overlap into a horizontal push value. Create builds the object,
 * clamps the weight to 0.5..3 and sizes the collider from the mobile's radius. FixedUpdate keeps
 * the trigger on the mobile and destroys it once the mobile is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyPush : MonoBehaviour
{
    private Mobile target;
    private List<BodyPush> activeCollisions = new List<BodyPush>();


    private float weight = 1;
    private float radius = 1;

    /// <summary>
    /// Pushes away from the first overlapping body: own weight 1, other 2, gap 0.4 and radii 0.5
    /// each give 0.4 &lt; 1, so scale is 1.1; with the other on the left the result is 2*2/1*1.1 =
    /// 4.4.
    /// </summary>
    public float GetPush()
    {
        if(activeCollisions.Count == 0)
            return 0;

        if(activeCollisions[0] && activeCollisions[0].transform)
        {
            var w = activeCollisions[0].weight;
            // A body 1.8 times heavier or more is not pushed: own weight 3 against 1 gives 1.8 <
            // 3, so the result is 0.
            if(w * 1.8f < weight)
                return 0;;
            float scale = Mathf.Abs(activeCollisions[0].transform.position.x - transform.position.x);
            scale = scale < radius + activeCollisions[0].radius ? 1.1f : 0.75f;

            if(activeCollisions[0].transform.position.x < transform.position.x)
            {
               return 2 * w / weight * scale;
               
            }
            else
            {
                return -2 * w / weight * scale;
            }

        }
        else
        {
            // A destroyed or missing first entry, such as a collider without BodyPush, is dropped
            // here, so the next call reads the next entry.
            activeCollisions.RemoveAt(0);
            return 0;
        }

    }

    void OnTriggerEnter2D(Collider2D collision) 
    {
        var body = collision.transform.GetComponent<BodyPush>();
        if(activeCollisions.Contains(body))
            return;
        activeCollisions.Add(body);
        
    }

    private void OnTriggerExit2D(Collider2D collision) 
    {
        activeCollisions.Remove(collision.transform.GetComponent<BodyPush>());
    }


    void FixedUpdate()
    {
        if(target)
            transform.position = target.transform.position;
        else
            Destroy(gameObject);
    }


    public static BodyPush Create(Mobile mobile)
    {
        GameObject go = new GameObject("Push");
        go.transform.SetParent(mobile.transform);
        go.transform.SetParent(null);

        go.layer = LayerMask.NameToLayer("BodyPush");

        var push  = go.AddComponent<BodyPush>();
        push.target = mobile;
        push.weight = Mathf.Clamp(mobile.GetComponent<Health>().weight, 0.5f, 3);
        push.radius = mobile.radius * 0.5f;


        var box = go.AddComponent<BoxCollider2D>();
        box.size =new Vector2(mobile.radius * 1.5f, mobile.radius *1.5f);
        box.isTrigger = true;
        var body = go.AddComponent<Rigidbody2D>();
        body.bodyType = RigidbodyType2D.Kinematic;
        return push;
    }
}
