using UnityEngine;
using Cinemachine;

public class VirtualCameraTriggerZone : MonoBehaviour
{
    [SerializeField]
    private CinemachineVirtualCamera target = null;

    /// <summary>
    /// For how long we want the virtual camera to last before disabling itself
    /// </summary>
    [SerializeField]
    private float focusTime = 0.5f;

    private bool hasTriggered = false;
    private bool hasTriggerFinished = false;
    private float timeSinceTriggerBegin = 0.0f;

    // Start is called before the first frame update
    void Start()
    {
        // The focus camera starts disabled and is activated only when the player enters the zone.
        if (target != null)
        {
            target.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (hasTriggered && !hasTriggerFinished)
        {
            // Focus ends after focusTime seconds. The timer keeps running from the first entry
            // even if the player leaves.
            if(timeSinceTriggerBegin > focusTime)
            {
                hasTriggerFinished = true;
                if (target != null)
                {
                    target.gameObject.SetActive(false);
                }
            }
            timeSinceTriggerBegin += Time.deltaTime;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Each zone fires once. After its focus finishes, re-entering does not reactivate the
            // camera.
            if (target != null && !hasTriggerFinished)
            {
                target.gameObject.SetActive(true);
            }

            hasTriggered = true;
        }
    }
}
