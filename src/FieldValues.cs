/*
 * Names tunable physics and force settings; NUM equals the eight entries before it.
 */
using UnityEngine;

[System.Serializable]
public enum FieldValues
{
    Mass,
    LinearDrag,
    GravityScale,
    ForceMagnitude,
    ForceFalloffRate,
    MaxEffectDistance,
    MaxHorizontalSpeed,
    MaxVerticalSpeed,
    NUM
}
