/*
 * Serializable data for one timed effect in an attack animation: frame timing, a Precondition, and
 * an AnimationComponentType that decides which of the other fields matter. Each type-specific
 * field carries a ConditionalField attribute naming type and one enum value. A strike entry uses
 * the damage, sound, freeze and knockback fields, while addForce, playSound, limitedControl,
 * spawnObject, shake and cancelIntoAnimation each have their own small group and the remaining
 * kinds add no fields.
 */
using MyBox;
using UnityEngine;

[System.Serializable]
public struct AnimationComponent
{
	public int startFrame, activeFrames;
	public Precondition precondition;
	public AnimationComponentType type;
	[ConditionalField(nameof(type),AnimationComponentType.strike)]
	public DamageCategory DamageCategory;
	[ConditionalField(nameof(type),AnimationComponentType.strike)]
	public bool Sweep;
	[ConditionalField(nameof(type),AnimationComponentType.strike)]
	public int verticalKnockback;
	[ConditionalField(nameof(type),AnimationComponentType.strike)]
	public string powClip;
	[ConditionalField(nameof(type),AnimationComponentType.addForce)]
	public Vector2 force;
	[ConditionalField(nameof(type),AnimationComponentType.addForce)]
	public float MomentumMultiplier;
	/// <summary>
	/// HitSound through BonusKnockback are more strike-only fields, separated from the first strike
	/// group by the addForce pair.
	/// </summary>
	[ConditionalField(nameof(type),AnimationComponentType.strike)]
	public AudioClip HitSound;
	[ConditionalField(nameof(type),AnimationComponentType.strike)]
	public AudioClip MissSound;
	[ConditionalField(nameof(type),AnimationComponentType.strike)]
	public int ExtraFreezeFrames;
	[ConditionalField(nameof(type),AnimationComponentType.strike)]
	public int BonusDamage;
	[ConditionalField(nameof(type),AnimationComponentType.strike)]
	public int BonusKnockback;
	[ConditionalField(nameof(type),AnimationComponentType.playSound)]
	public AudioClip AudioClip;
	[ConditionalField(nameof(type),AnimationComponentType.limitedControl)]
	public float Control;
	[ConditionalField(nameof(type),AnimationComponentType.spawnObject)]
	public GameObject prefab;
	[ConditionalField(nameof(type),AnimationComponentType.spawnObject)]
	public Vector2 offset;
	[ConditionalField(nameof(type),AnimationComponentType.shake)]
	public float shake;
	[ConditionalField(nameof(type),AnimationComponentType.shake)]
	public float rumble;
	[ConditionalField(nameof(type),AnimationComponentType.shake)]
	public Vector2 wobble;
	[ConditionalField(nameof(type),AnimationComponentType.cancelIntoAnimation)]
	public FrameData attack;
}

/// <summary>
/// Unity stores enum fields by integer value, so adding members anywhere but the end changes what
/// existing AnimationComponent assets mean.
/// </summary>
[System.Serializable]
public enum AnimationComponentType
{
	strike,
	superArmor,
	iFrames,
	addForce,
	playSound,
	cancelAnimation,
	limitedControl,
	groundFriction,
	spawnObject,
	aim,
	shake,
	turnToPlayer,
	cancelIntoAnimation
}

[System.Serializable]
public enum DamageCategory
{
 light,
 medium,
 heavy,
 Poke
}
