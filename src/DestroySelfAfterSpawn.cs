using Cinemachine;
using UnityEngine;

/// <summary>
/// Disables its virtual camera after delay seconds so another camera takes over, then removes the
/// parent after destroyDelay.
/// </summary>
public class DestroySelfAfterSpawn : MonoBehaviour
{
    private float timeSinceAlive;
    public float delay = 3f;
    [SerializeField] private float destroyDelay = 120f;

    private CinemachineVirtualCamera vCam;

    // Start is called before the first frame update
    void Start()
    {
        vCam = GetComponent<CinemachineVirtualCamera>();
    }

    // Update is called once per frame
    void Update()
    {
        if (timeSinceAlive > delay)
        {
            vCam.enabled = false;
        }

        if (timeSinceAlive > destroyDelay)
        {
            // Destroys the parent, so this object must have one.
            Destroy(transform.parent.gameObject);
        }

        // Added after the checks, so each frame compares the total from earlier frames.
        timeSinceAlive += Time.deltaTime;
    }
}
