/*
 * Copies NPC_Number into the Animator's "number" integer parameter once at Start; later changes to
 * the field are not sent.
 */
using UnityEngine;

public class NPC_Animation : MonoBehaviour
{
  private Animator anim;
  public int NPC_Number;
  void Start()
  {
    anim = this.gameObject.GetComponent<Animator>();
    anim.SetInteger("number", NPC_Number);
  }
}
