/*
 * A button handler that loads the scene named Level0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class StartGame: MonoBehaviour
{
  public void TransitionScene()
{

  SceneManager.LoadScene("Level0");

}
}
