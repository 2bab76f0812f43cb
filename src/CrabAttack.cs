/*
 * When the animator enters the crab's attack state, this turns on the crab's insta-kill box and
 * knockback sphere. They stay off for 0.5 s, come on for 0.1 s, then go off again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrabAttack : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // A StateMachineBehaviour cannot run coroutines itself, so the GameManager hosts this one.
        GameManager.instance.StartCoroutine(HitboxCoroutine(animator));
    }
    IEnumerator HitboxCoroutine(Animator animator)
    {
        yield return new WaitForSeconds(0.5f);
        animator.gameObject.GetComponent<Crab>().instaKillBox.gameObject.SetActive(true);
        animator.gameObject.GetComponent<Crab>().knockbackSphere.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        animator.gameObject.GetComponent<Crab>().instaKillBox.gameObject.SetActive(false);
        animator.gameObject.GetComponent<Crab>().knockbackSphere.gameObject.SetActive(false);
    }
}
