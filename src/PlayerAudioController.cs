/*
 * Plays the clean-beam audio while PlayerMovement fires its beam, by hooking Play and Stop to the
 * onFireBeam and onStopFireBeam events on enable.
 */
using UnityEngine;

[RequireComponent (typeof(PlayerMovement))]
public class PlayerAudioController : MonoBehaviour
{
  public AudioSource cleanBeamAudioSource;
  PlayerMovement playerComponent;
  void OnEnable()
  {
    playerComponent = GetComponent<PlayerMovement>();
    playerComponent.onFireBeam += cleanBeamAudioSource.Play;
    playerComponent.onStopFireBeam += cleanBeamAudioSource.Stop;
  }

  void OnDisable()
  {
    // Unhooking on disable keeps handlers from being added twice across enable cycles.
    playerComponent.onFireBeam -= cleanBeamAudioSource.Play;
    playerComponent.onStopFireBeam -= cleanBeamAudioSource.Stop;
  }

}
