/*
 * While a Player-tagged collider is inside the trigger, the region camera's priority sits one
 * above the follow camera's, so Cinemachine switches to it. On exit it drops to one below.
 */
using Cinemachine;
using UnityEngine;

public class EnableVirtualCameraWhilePlayerInRegion : MonoBehaviour
{
    private bool isPlayerInTrigger;

    public CinemachineVirtualCamera playerFollowCamera;
    public CinemachineVirtualCamera regionCamera;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            regionCamera.Priority = playerFollowCamera.Priority + 1;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // Dropping to one below rather than matching the follow camera avoids a tie in
            // priority.
            regionCamera.Priority = playerFollowCamera.Priority - 1;
        }
    }
}
