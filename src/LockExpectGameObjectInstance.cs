/*
 * Captures one designated key object that stays inside this trigger, snaps it to the lock's origin
 * and freezes its physics, then fires the success event and sounds once. While the key is held,
 * Update re-checks it every frame, and ReleaseLockedGameObject detaches it and destroys the lock.
 */
using UnityEngine;
using UnityEngine.Events;

public class LockExpectGameObjectInstance : MonoBehaviour
{
    public GameObject keyGameObject;
    public UnityEvent positiveEffectUnityEvent;
    public bool hasBatteryAnimator = true;
    public AudioClip[] successNoise;
    private AudioSource audioSource;

    public bool requireCleanableObject;
    public UnityEvent reopenHazard;

    private bool ownsGameObject = false;
    private bool isUsed = false;

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject == keyGameObject && !ownsGameObject && !isUsed)
        {
            // OnTriggerStay2D runs every physics step, so a key with damage below 1 is simply
            // retried until its damage reaches 1 while it is still inside.
            if (requireCleanableObject && collision.gameObject.GetComponent<CleanBox>().currentDamage < 1)
            {
                return;
            }
            positiveEffectUnityEvent?.Invoke();
            if (audioSource)
            {
                foreach (var item in successNoise)
                {
                    audioSource.PlayOneShot(item);
                }

            }

            collision.transform.parent = transform;
            collision.transform.localPosition = Vector3.zero;
            collision.attachedRigidbody.velocity = Vector2.zero;
            // Setting the body kinematic with zero velocity keeps physics from carrying the key
            // away from its parented spot.
            collision.attachedRigidbody.isKinematic = true;
            ownsGameObject = true;
            isUsed = true;
        }
    }

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void ReleaseLockedGameObject()
    {
        if (ownsGameObject)
        {
            // Unparenting first keeps the key alive when the lock object is destroyed below.
            keyGameObject.transform.parent = null;

            Destroy(gameObject);
            ownsGameObject = false;
        }
    }

    void Update()
    {
        if (ownsGameObject)
        {
            // Checked every frame while held; a flat key reopens the hazard each frame and skips
            // the success event. A key with no CleanBox cannot be flat.
            CleanBox keyCleanBox = keyGameObject.GetComponent<CleanBox>();
            if (keyCleanBox && keyCleanBox.currentDamage < 1)
            {
                reopenHazard?.Invoke();
                return;
            }

            positiveEffectUnityEvent?.Invoke();
            if (hasBatteryAnimator)
            {
                keyGameObject.GetComponent<Animator>().SetTrigger("ChargeBattery");
            }
        }
    }
}
