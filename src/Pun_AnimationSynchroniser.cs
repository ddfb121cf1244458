/*
 * Mirrors the walk and reload animation state of an owned character onto its remote copies. The
 * owner reads "Speed_f" from the Animator on its first child. It sends a buffered RPC only when
 * that value crosses between zero and above zero. Remote copies then set Speed_f to a fixed
 * walking value or to zero. Reload state is forwarded the same way through ReloadAnimCaller.
 */
using UnityEngine;

public class Pun_AnimationSynchroniser : Photon.MonoBehaviour {

    GameObject InnerCharacter;
    Animator anim;

    /// <summary>
    /// Holds the last walk state that was sent, so an RPC goes out only on a change and not every
    /// frame.
    /// </summary>
    bool prevWalkState;   

    void Awake()
    {
        InnerCharacter =  transform.GetChild(0).gameObject;
        anim = InnerCharacter.GetComponent<Animator>();
    }

    void Update()
    {
        // Only the owner sends its walk state; remote copies only take it in.
        if (anim != null && photonView.isMine)
        {
            if (anim.GetFloat("Speed_f") > 0)
            {
                //moving
                if (prevWalkState == false)
                {
                    // moving +
                    prevWalkState = true;
                    photonView.RPC("WalkAnim", PhotonTargets.OthersBuffered, true);
                }
                
            }
            else
            {
                // Not moving
                if (prevWalkState == true)
                {
                    prevWalkState = false;
                    photonView.RPC("WalkAnim", PhotonTargets.OthersBuffered, false);
                }
            }
            
        }

    }

    public void ReloadAnimCaller(bool state)
    {
        photonView.RPC("ReloadAnim", PhotonTargets.OthersBuffered, state);
    }

    [PunRPC]
    void ReloadAnim(bool state)
    {
        anim.SetBool("Reload_b",state);
    }


    [PunRPC]
    void WalkAnim(bool state)
    {
        if (state == true)
        {
            // Remote copies get this fixed value, not the owner's actual speed.
            anim.SetFloat("Speed_f", 0.4999f);
        }
        else
        {
            anim.SetFloat("Speed_f", 0);
        }
    }
}
