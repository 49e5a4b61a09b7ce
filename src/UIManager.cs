using UnityEngine;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// This singleton keeps the first instance and destroys later ones. It stores no state yet, and
    /// Initialize does nothing.
    /// </summary>
    private static UIManager instance;
    public static UIManager Instance { get { return instance; } }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Initialize()
    {
    }
}
