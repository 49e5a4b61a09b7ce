/*
 * Passes bullet hits on a composite collider down to single cleanable tiles. For each contact
 * point of a bullet collision, it tests every CleanableObject's BoxCollider2D and invokes that
 * tile's onProjectileHitEvent with the bullet.
 */
using System.Collections.Generic;
using UnityEngine;

public class CleanableTilemapCollider : MonoBehaviour
{
    private CompositeCollider2D compositeCollider;
    public List<CleanableObject> cleanableTiles;

    private GridLayout grid;

    // Start is called before the first frame update
    void Start()
    {
        compositeCollider = GetComponent<CompositeCollider2D>();
        // Children are appended to whatever the Inspector list already holds, and every tile in
        // the list needs a BoxCollider2D.
        cleanableTiles.AddRange(GetComponentsInChildren<CleanableObject>());
        grid = GetComponent<GridLayout>();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        Bullet bullet = other.gameObject.GetComponent<Bullet>();

        if (bullet == null)
        {
            return;
        }

        int contactCount = other.contactCount;
        // The list's capacity matches the contact count, so GetContacts can fill it with every
        // contact.
        var contacts = new List<ContactPoint2D>(contactCount);
        other.GetContacts(contacts);

        
        for (int i = 0; i < contactCount; i++)
        {
            Vector2 contactPoint = contacts[i].point;

            for (int j = 0; j < cleanableTiles.Count; j++)
            {
                // One contact can overlap several tiles, and each matching tile gets the event; a
                // tile touched by two contact points gets it twice.
                if (cleanableTiles[j].GetComponent<BoxCollider2D>().OverlapPoint(contactPoint))
                {
                    cleanableTiles[j].onProjectileHitEvent?.Invoke(bullet);
                }
            }
            
        }
    }
}
