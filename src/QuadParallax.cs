/*
 * Keeps a background quad centred on the main camera and scrolls its material's texture by the
 * camera position, scaled separately on each axis, plus a fixed offset.
 */
using UnityEngine;

public class QuadParallax : MonoBehaviour
{
    [SerializeField] float horizontalParallax = 0.25f;
    [SerializeField] float verticalParallax   = 0.125f;
    [SerializeField] private Vector2 parallaxOffset = Vector2.zero;

    private Camera mainCamera = null;
    private Material background = null;

    private void Start()
    {
        mainCamera = Camera.main;
        background = GetComponent<MeshRenderer>().material;
    }

    private void Update()
    {
        //Follows the Camera horizontally and Vertically
        transform.position = new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y, transform.position.z);

        //Offset the texture coordinates by the calculated parallax
        Vector2 combinedParallax = Vector2.Scale(new Vector2(horizontalParallax, verticalParallax), transform.position);
        combinedParallax += parallaxOffset;
        // Dividing by the quad's x scale converts world units to texture units. For example, a
        // camera at x 8 with factor 0.25, offset 0 and a quad scaled 20 gives an offset of 0.1.
        combinedParallax = combinedParallax / transform.localScale.x;
        background.mainTextureOffset = combinedParallax;
    }
}
