/*
 * Describes one attack an enemy may choose, stored as an asset. Valid passes the move through a
 * lockout, a random chance, air and ground rules, a health threshold, a direction filter and a
 * minimum range. It then shifts the offset by the target's predicted drift and tests the height
 * window and reach. GetMove swaps in the easy variant on easy difficulty.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "New Move Option", menuName = "AI/Move Option")]
public class MoveOption : ScriptableObject {
    [Range(0, 1)] public float chance = 1;
    public AttackPattern AttackPattern;
    public AttackPattern EasyVariant;
    public float MaxHealth = 1;
    public float reach;
    public float minimumRange;
    public float maxy;
    public float miny;
    public float anticipation;
    public float cooldown;
    public bool airOnly;
    public bool ExternalLockout { get; set; }
    public Vector2Int direction;

    public AttackPattern GetMove {
        get {
            return EasyVariant != null && Difficulty.EasyEnemies ? EasyVariant : AttackPattern;
        }
    }

    public bool Valid(Mobile user, Mobile target) {
        if (ExternalLockout) return false;
        // With chance 1 this never rejects, since Random.value is at most 1.
        if (chance < UnityEngine.Random.value) return false;
        if (!AttackPattern.AirOkay && !user.Grounded) return false;
        if (airOnly && user.Grounded) return false;
        // A MaxHealth of 1 or more turns this check off. Below 1, the move is allowed only at or
        // under that HP fraction.
        if (MaxHealth < 1) {
            if (user.GetComponent<Health>().HPPercent > MaxHealth) return false;
        }
        Vector2 delta = target.transform.position - user.transform.position;
        if (!ValidDirection(delta)) return false;
        // Minimum range uses the raw offset, before anticipation shifts it.
        if (delta.sqrMagnitude < minimumRange * minimumRange) return false;
        if (anticipation > 0) {
            if (user.Forward == target.Forward) {
                // Example: reach 3, offset (2, 0.5), anticipation 0.5 and target HMomentum 4, both
                // facing the same way. The offset becomes (4, 0.5), whose squared length 16.25
                // exceeds 9, so the move is rejected.
                delta += new Vector2(target.HMomentum, 0f) * anticipation;
            } else {
                delta += new Vector2(target.HMomentum, 0f) * UnityEngine.Random.value * anticipation;
            }
        }
        return delta.y < maxy && delta.y > miny && delta.sqrMagnitude < reach * reach;
    }

    private bool ValidDirection(Vector2 delta) {
        // Right checks only that the offset is mostly horizontal, not its sign. Directions not
        // tested here pass every offset.
        if (direction == Vector2Int.zero) return true;
        float absX = Mathf.Abs(delta.x);
        float absY = Mathf.Abs(delta.y);
        if (direction == Vector2Int.up) {
            if (delta.y < 0) return false;
            if (absX > absY) return false;
        }
        if (direction == Vector2Int.down) {
            if (delta.y > 0) return false;
            if (absX > absY) return false;
        }
        if (direction == Vector2Int.right) {
            if (absX < absY) return false;
        }
        if (direction == Vector2Int.right + Vector2Int.up) {
            if (absX < absY) return false;
            if (delta.y < 0) return false;
        }
        if (direction == Vector2Int.right + Vector2Int.down) {
            if (absX < absY) return false;
            if (delta.y > 0) return false;
        }
        return true;
    }
}
