using UnityEngine;

public class ToggleEndOfLevel : MonoBehaviour
{
    private CleanBox cleanWithDamageComponent;

    public GameObject endOfLevelGameObject;

    // Start is called before the first frame update
    void Start()
    {
        cleanWithDamageComponent = GetComponent<CleanBox>();
    }

    //Functions that can be assigned to End of Level, first player trigger.
    public void VerifyEndOfLevelCondition ()
    {
        // The end is unlocked only when the CleanBox damage value exceeds 0.95. Falling back to
        // 0.95 or below hides it again.
        if (cleanWithDamageComponent.currentDamage > 0.95f)
        {
            if(endOfLevelGameObject.activeInHierarchy == false)
            {
                endOfLevelGameObject.SetActive(true);
            }
        }
        else
        {
            if(endOfLevelGameObject.activeInHierarchy == true)
            {
                endOfLevelGameObject.SetActive(false);
            }
        }
    }
}
