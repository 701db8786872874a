using UnityEngine;

/// <summary>
/// A basic component that attempts to resolve a movement using BoxCast
/// </summary>
public class MoveResolver : MonoBehaviour
{
    public LayerMask Solid { get; set; }

    /// <returns>(bool, int, bool) where the first bool means whether we are touching a wall, the int the sign of the side on which a wall was hit horizontally (0 if none), and the last bool whether the movement was completed.</returns>
    public (bool,int, bool) Translate(Vector2 distance, float radius)
    {
        // The box is radius wide on each side, so radius acts as the full edge length and the cast
        // travels exactly the requested distance.
        RaycastHit2D hit = Physics2D.BoxCast(transform.position, Vector2.one * radius, 0, distance, distance.magnitude, Solid);
        int wallSide = 0;
        bool complete = true;

        if (hit)
        {
            complete = false;
            // A horizontal wall side is only reported when the hit lies on the side we are moving
            // toward, so landing on a floor while walking gives 0.
            if (distance.x != 0 && Mathf.Sign(distance.x) == (Mathf.Sign(hit.point.x - transform.position.x)))
                wallSide = (int)(Mathf.Sign(hit.point.x - transform.position.x));

            // A fraction of zero means we started touching; only the blocked horizontal part is then
            // dropped.
            if (hit.fraction > 0)
                distance *= hit.fraction;
            else
            {
                if (distance.x != 0)
                {
                    if (distance.x < 0 && hit.point.x < transform.position.x)
                        distance = new Vector2(0, distance.y);
                    else if (distance.x > 0 && hit.point.x > transform.position.x)
                        distance = new Vector2(0, distance.y);
                }
            }
            //Check for small rocks
            var overlap = Physics2D.BoxCast(transform.position, Vector2.one * radius, 0, Vector2.zero, 0, Solid);
            if (overlap)
            {
                // Casting inward from both edges measures how deep solid intrudes on each side;
                // the body is nudged toward the clearer side by a fifth of that depth, at least
                // 0.05.
                Vector2 l = (Vector2)transform.position + Vector2.left * radius * .5f;
                Vector2 r = (Vector2)transform.position + Vector2.right * radius * .5f;

                float lDist = Physics2D.Linecast(l, r, Solid).distance;
                float rDist = Physics2D.Linecast(r, l, Solid).distance;

                if (lDist != rDist)
                {
                    if (lDist > rDist)
                        distance += Vector2.left * Mathf.Max(lDist * .2f, .05f);
                    else
                        distance += Vector2.right * Mathf.Max(rDist * .2f, .05f);
                }
                    
            }
        }
        transform.position += (Vector3)distance;

        return (hit, wallSide, complete);
    }
}
