/*
 * A block that bullets clean: their damage builds up to a cap of clean_time_multiplier, and the
 * block destroys itself once that cap is reached. The multiplier sets how much total damage the
 * block needs, and the tint uses damage divided by it.
 */
using UnityEngine;

public class CleanDustBlock : MonoBehaviour
{
    public Color startingColor;
    public Color endingColor;

    public float currentDamage;

    public float clean_time_multiplier = 1f;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SpriteRenderer>().color = Color.Lerp(startingColor, endingColor, currentDamage);
    }

    public void TakeDamage(Bullet bullet)
    {
        float amount = bullet.damage;
        currentDamage = Mathf.Clamp(amount + currentDamage, 0, clean_time_multiplier);
        // Dividing by the multiplier keeps the lerp factor within 0..1; with a multiplier of 2 and
        // damage of 1, the color sits halfway.
        GetComponent<SpriteRenderer>().color = Color.Lerp(startingColor, endingColor, currentDamage / clean_time_multiplier);
    }

    void Update()
    {
        // The removal happens in the next Update after the hit that reached the cap.
        if (currentDamage >= clean_time_multiplier)
        {
            Destroy(gameObject);
        }
    }
}
