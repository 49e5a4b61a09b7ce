/*
 * Keeps a dialogue box on screen at its target's position plus an offset. It stays fully visible
 * for mandatoryVisibleTime seconds; after that it shows only while the player is inside a
 * rectangle of the bounding half sizes around the target. DialogueManager fills the public fields
 * after instantiating the box. If dieWhenTimeRunsOut is set, the box destroys itself once the time
 * is spent.
 */
using UnityEngine;

public class DialogueBox : MonoBehaviour
{
    [HideInInspector] public Transform target;
    [HideInInspector] public Vector2 offsetFromTarget;
    [HideInInspector] public float boundingHalfWidth;
    [HideInInspector] public float boundingHalfHeight;
    [HideInInspector] public float mandatoryVisibleTime;
    [HideInInspector] public bool dieWhenTimeRunsOut;

    private Transform player;
    private RectTransform rectTransform;

    private CanvasGroup group;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        rectTransform = GetComponent<RectTransform>();
        group = GetComponent<CanvasGroup>();
        // The box starts hidden, and Update sets the real alpha on the first frame.
        group.alpha = 0;
        group.interactable = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (mandatoryVisibleTime > 0)
        {
            mandatoryVisibleTime -= Time.deltaTime;
            group.alpha = 1f;
        }
        else
        {
            // This clamps the countdown to zero after it overshoots, so the proximity test below
            // applies from then on.
            mandatoryVisibleTime = 0f;
            group.alpha = 0f;
            if (dieWhenTimeRunsOut)
            {
                Destroy(gameObject);
                return;
            }
        }

        // The screen position is refreshed every frame, so the box follows both a moving target
        // and the camera.
        rectTransform.position = Camera.main.WorldToScreenPoint(target.transform.position + (Vector3)offsetFromTarget);

        if (mandatoryVisibleTime > 0)
        {
            return;
        }

        float deltaX = player.position.x - target.position.x;
        float deltaY = player.position.y - target.position.y;

        // For example, with a half width of 3, a player 2 units to the right of the target sees
        // the box, and one 4 units away does not.
        if (deltaX >= -boundingHalfWidth && deltaX <= boundingHalfWidth && deltaY >= -boundingHalfHeight && deltaY <= boundingHalfHeight)
        {
            group.alpha = 1f;
        }
        else
        {
            group.alpha = 0f;
        }
    }
}
