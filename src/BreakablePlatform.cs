/*
 * Fades the platform's sprite from startingColor to endingColor over timeToDrop seconds once an
 * object tagged "Player" touches it, then destroys the platform's GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreakablePlatform : MonoBehaviour
{
    public float timeToDrop = 1;
    public Color startingColor;
    public Color endingColor;


    private SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // Every Player contact starts another fade, and the first one to finish removes the
            // platform.
            StartCoroutine(DestoryBreakable());
        }
    }

    private IEnumerator DestoryBreakable()
    {
        float timerCheck = 0;
        while (timerCheck < timeToDrop)
        {
            timerCheck += Time.deltaTime;
            // With timeToDrop 1, half a second in gives a halfway color.
            spriteRenderer.color = Color.Lerp(startingColor, endingColor, timerCheck / timeToDrop);
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
