/*
 * When the death animation state exits, this adds one to the score and hides the crab.
 */
using UnityEngine;

public class CrabDeath : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameManager.instance.score++;
        animator.gameObject.SetActive(false);
    }
}
