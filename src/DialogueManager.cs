/*
 * Keeps one active instance and builds dialogue boxes from a DialogueConfig. It instantiates the
 * template, parents it here, colors the background and text, sizes both to boxSize, and copies the
 * timing and bounds into the new DialogueBox. Spawners call through Instance, which stays null
 * until Start has run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour
{
    private static DialogueManager instance;
    public static DialogueManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Serializable so each spawner can edit its config in the Inspector; target is hidden there
    /// because DialogueSpawner sets it at Start.
    /// </summary>
    [Serializable]
    public class DialogueConfig
    {
        [HideInInspector] public Transform target;
        public Vector2 offsetFromTarget;
        public Color backGroundColor;
        public Color color;
        public int fontSizeOverride;
        public bool dieWhenOutOfTime;
        public float boundingHalfWidth;
        public float boundingHalfHeight;

        public string text = "";
        /// <summary>
        /// lifeTime becomes the box's mandatoryVisibleTime, the seconds during which it shows
        /// whatever the player's distance.
        /// </summary>
        public float lifeTime = 3f;

        public DialogueConfig()
        {

        }
    }

    [SerializeField]
    private GameObject dialogueBoxTemplate;
    [SerializeField]
    private int size = 20;
    [SerializeField]
    private Vector2 boxSize;

    // Start is called before the first frame update
    void Start()
    {
        // A newer manager replaces the existing one by destroying the older object.
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }

        instance = this;
    }

    public void GenerateDialogueBox(DialogueConfig dialogue)
    {
        // A config with no target is skipped, because the box's position is worked out from the
        // target.
        if (dialogue.target == null)
        {
            return;
        }

        GameObject newObj = Instantiate(dialogueBoxTemplate);

        newObj.GetComponent<Image>().color = dialogue.backGroundColor;
        newObj.GetComponent<RectTransform>().sizeDelta = boxSize;

        newObj.transform.SetParent(transform);
        // The first position uses the same screen projection as DialogueBox's Update, so the box
        // does not jump on its first frame.
        newObj.transform.position = Camera.main.WorldToScreenPoint(dialogue.target.transform.position + (Vector3)dialogue.offsetFromTarget);

        Text textComponent = newObj.GetComponentInChildren<Text>();
        textComponent.text = dialogue.text;
        textComponent.color = dialogue.color;
        textComponent.GetComponent<RectTransform>().sizeDelta = boxSize;

        // An override of zero or less falls back to the manager's default size.
        if (dialogue.fontSizeOverride > 0)
        {
            textComponent.fontSize = dialogue.fontSizeOverride;
        }
        else
        {
            textComponent.fontSize = size;
        }
        

        DialogueBox dialogueBox = newObj.GetComponent<DialogueBox>();
        dialogueBox.target = dialogue.target;
        dialogueBox.offsetFromTarget = dialogue.offsetFromTarget;
        dialogueBox.dieWhenTimeRunsOut = dialogue.dieWhenOutOfTime;
        dialogueBox.mandatoryVisibleTime = dialogue.lifeTime;
        dialogueBox.boundingHalfWidth = dialogue.boundingHalfWidth;
        dialogueBox.boundingHalfHeight = dialogue.boundingHalfHeight;
    }
}
