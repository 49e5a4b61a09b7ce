/*
 * Sends its dialogue config, targeted at its own transform, to DialogueManager on the first
 * SpawnDialogue call; later calls return without spawning.
 */
using UnityEngine;

public class DialogueSpawner : MonoBehaviour
{
    [SerializeField]
    private DialogueManager.DialogueConfig dialogue;
    private bool hasSpawned;

    // Start is called before the first frame update
    void Start()
    {
        dialogue.target = transform;
    }

    public void SpawnDialogue()
    {
        if (hasSpawned)
        {
            return;
        }

        DialogueManager.Instance.GenerateDialogueBox(dialogue);
        hasSpawned = true;
    }
}
