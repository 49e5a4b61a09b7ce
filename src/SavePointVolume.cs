using UnityEngine;
using UnityEngine.Events;

public class SavePointVolume : MonoBehaviour
{

    //Flag so that the first-entry actions only run once, the first time the player enters the volume
    private bool hasActivated = false;

    public UnityEvent onFirstPlayerTriggerEnter;
    public UnityEvent onPlayerRespawnHere;
    

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // The first-entry event fires once per instance. Reloading the scene creates a new
            // instance and resets the flag.
            if (!hasActivated)
            {
                Debug.Log("Player Saving");
                hasActivated = true;

                onFirstPlayerTriggerEnter?.Invoke();
            }
        }
    }

    /// <summary>
    /// This is called from outside when the player respawns at this point. It does not depend on
    /// hasActivated.
    /// </summary>
    public void OnPlayerRespawn()
    {
        onPlayerRespawnHere?.Invoke();
    }
}
