/*
 * Animator state behaviour that reacts to its state's entry and exit. While the state is active,
 * the closet blend shape weight is 0 and the player's walking, chomping and squeezing components
 * are off; on exit the weight goes back to 100 and they are re-enabled. The animator must sit on a
 * direct child of the object that holds those components.
 */
using UnityEngine;

public class CrispyEdgesBehaviour : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
		animator.transform.FindChild("closet").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 0);
		Transform playerTransform = animator.transform.parent;
		playerTransform.GetComponent<PlayerWalkController>().enabled = false;
		playerTransform.GetComponent<ChompAbility>().enabled = false;
		playerTransform.GetComponent<Squeezer>().enabled = false;
	}

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
		animator.transform.FindChild("closet").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 100f);
		Transform playerTransform = animator.transform.parent;
		playerTransform.GetComponent<PlayerWalkController>().enabled = true;
		playerTransform.GetComponent<ChompAbility>().enabled = true;
		playerTransform.GetComponent<Squeezer>().enabled = true;
	}
}
