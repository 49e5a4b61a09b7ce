/*
 * Each frame, sets one coordinate to Platform's plus MaxDistance times their unit direction.
 */
using UnityEngine;

public class WheelMoveWithPlatform : MonoBehaviour
{
    public Transform Platform;
    public float MaxDistance;
    public bool Move_Vertical;
    public bool Move_Horizontal;

    void Update()
    {
        Vector2 moveVekt = (transform.position - Platform.position).normalized;
        moveVekt *= MaxDistance;

        // Vertical wins: with both flags set, the horizontal branch never runs.
        if (Move_Vertical)
        {
            transform.position = new Vector2(transform.position.x, Platform.position.y + moveVekt.y);
            return;
        }

        if (Move_Horizontal)
        {
            transform.position = new Vector2(Platform.position.x + moveVekt.x, transform.position.y);
        }
    }
}
