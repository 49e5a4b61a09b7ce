/*
 * Tints a sprite from startingColor toward endingColor as bullets add their damage to
 * currentDamage, which is clamped to 0..1 and used directly as the lerp factor.
 */
using UnityEngine;

public class CleanBox : MonoBehaviour
{
    public Color startingColor;
    public Color endingColor;

    public float currentDamage;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SpriteRenderer>().color = Color.Lerp(startingColor, endingColor, currentDamage);
    }

    public void TakeDamage(Bullet bullet)
    {
        float amount = bullet.damage;
        // For example, a currentDamage of 0.8 plus 0.3 damage clamps to 1, giving the full
        // endingColor.
        currentDamage = Mathf.Clamp(amount + currentDamage, 0f, 1f);
        GetComponent<SpriteRenderer>().color = Color.Lerp(startingColor, endingColor, currentDamage);
    }
}
