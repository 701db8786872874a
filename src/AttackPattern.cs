/*
 * Asset describing an attack: its frame data and optional airborne variant, air and jump-cancel
 * flags, follow-up patterns it can cancel into, and frame data chained after it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Attack Pattern", menuName = "AF Animation/Attack Pattern", order = 0)]
[System.Serializable]
public class AttackPattern : ScriptableObject
{
    public FrameData FrameData;
    public FrameData AirVariant;
    public bool jumpCancel;
    public bool AirOkay;
    public AttackPattern NeutralCancel;
    public AttackPattern CrouchCancel;
    public AttackPattern DPCancel;
    public AttackPattern BackRollCancel;
    public AttackPattern BackCancel;

    public FrameData[] Chain;
}
