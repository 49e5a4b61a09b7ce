/*
 * AwakePlayer removes this whole title card GameObject from the scene.
 */
using UnityEngine;

public class TitleCardLevelManager : MonoBehaviour
{
    public void AwakePlayer()
    {
        Destroy(gameObject);
    }
}
