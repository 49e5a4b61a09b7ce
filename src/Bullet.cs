/*
 * A projectile that removes itself two seconds after it starts, or on its first collision. On a
 * collision it first raises the hit object's projectile event, if that object can be cleaned.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, 2);
    }

    

    private void OnCollisionEnter2D(Collision2D collision)
    {
        CleanableObject cleanableObject = collision?.gameObject.GetComponent<CleanableObject>();
        if (cleanableObject != null) 
        {
            cleanableObject.onProjectileHitEvent.Invoke(this);
        }
        Destroy(this.gameObject);
    }

    public float linearSpeed = 10f;
    public float damage = 0.5f;
}
