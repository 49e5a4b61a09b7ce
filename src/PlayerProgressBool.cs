/*
 * Names two progress flags, one each for unlocking levels 2 and 3.
 */
using UnityEngine;

[System.Serializable]
public enum PlayerProgressBool
{
    LEVEL_2_UNLOCKED,
    LEVEL_3_UNLOCKED
}
