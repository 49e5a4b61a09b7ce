/*
 * Lists touch input modes; NUM equals the three modes before it.
 */
using UnityEngine;

[System.Serializable]
public enum InputType
{
    TOUCH_AND_DRAG,
    TOUCH_AREA,
    TOUCH_RELATIVE,
    NUM
}
