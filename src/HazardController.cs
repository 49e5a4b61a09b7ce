/*
 * Switches a group of hazards on or off together. Start gathers the HazardKillPlayer components
 * below this object. TurnOff stops the coils' audio, sets their animator "isOff" flag and
 * deactivates the gathered hazard objects, and TurnOn reverses each step. The third and fourth
 * coils are optional and are gated by a null check on the third one only.
 */
using System.Collections.Generic;
using UnityEngine;

public class HazardController : MonoBehaviour
{
  List<HazardKillPlayer> childHazards;
  public GameObject firstHazardCoil;
  public GameObject secondHazardCoil;
  public GameObject thirdHazardCoil;
  public GameObject fourthHazardCoil;

  void Start()
  {
    // Only active children are found here, and the list is fixed after Start, so hazards
    // deactivated by TurnOff stay in it and are reactivated by TurnOn.
    childHazards = new List<HazardKillPlayer>(GetComponentsInChildren<HazardKillPlayer>());
  }
  
  /// <summary>
  /// Undoes TurnOff: the coils' audio restarts and their animator "isOff" flags are cleared.
  /// </summary>
  public void TurnOn()
  {
    firstHazardCoil.GetComponent<AudioSource>().Play();
    secondHazardCoil.GetComponent<AudioSource>().Play();
    // Only thirdHazardCoil is checked, so whenever it is set, fourthHazardCoil must be set too.
    if (thirdHazardCoil != null)
    {
      thirdHazardCoil.GetComponent<AudioSource>().Play();
      fourthHazardCoil.GetComponent<AudioSource>().Play();
      thirdHazardCoil.GetComponent<Animator>().SetBool("isOff", false);
      fourthHazardCoil.GetComponent<Animator>().SetBool("isOff", false);
    }
    firstHazardCoil.GetComponent<Animator>().SetBool("isOff", false);
    secondHazardCoil.GetComponent<Animator>().SetBool("isOff", false);
    foreach (var hazard in childHazards)
    {
      hazard.gameObject.SetActive(true);
    }
  }
  public void TurnOff()
  {
    firstHazardCoil.GetComponent<AudioSource>().Stop();
    secondHazardCoil.GetComponent<AudioSource>().Stop();
    if (thirdHazardCoil != null)
    {
      thirdHazardCoil.GetComponent<AudioSource>().Stop();
      fourthHazardCoil.GetComponent<AudioSource>().Stop();
      thirdHazardCoil.GetComponent<Animator>().SetBool("isOff", true);
      fourthHazardCoil.GetComponent<Animator>().SetBool("isOff", true);
    }
    firstHazardCoil.GetComponent<Animator>().SetBool("isOff", true);
    secondHazardCoil.GetComponent<Animator>().SetBool("isOff", true);
    // Deactivating the hazard objects takes their triggers out of play while the group is off.
    foreach (var hazard in childHazards)
    {
      hazard.gameObject.SetActive(false);
    }
  }

}
