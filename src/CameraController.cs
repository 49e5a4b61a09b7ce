using UnityEngine;

public class CameraController : MonoBehaviour
{
    private GameObject player;


    // Start is called before the first frame update
    void Start()
    {
        // Looked up by name once; if nothing has that name, the camera never follows.
        player = GameObject.Find("PlayerRobot");
    }

    // Update is called once per frame
    void Update()
    {
        if (player != null)
        {
            // Keeps the camera's own z so it stays in front of the 2D scene.
            transform.position = new Vector3(player.transform.position.x, player.transform.position.y, transform.position.z);
        }
    }
}
