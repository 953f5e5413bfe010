/*
 * In each IK pass, pins the left hand to LHandPos1, weighted by the animator's LHandWeight
 * parameter, which sets how strongly it applies.
 */
using UnityEngine;

public class IKScript : MonoBehaviour {
	
	public Animator animator;
	
	public Transform LHandPos1; // Left hand position. 
	
	
	public float LHandWeight; // Left Hand IK weight. 
	
	void Start () 
	{
		animator = GetComponent<Animator>();
	}
	
	void OnAnimatorIK (int layerIndex)
	{
		LHandWeight = animator.GetFloat("LHandWeight");
		animator.SetIKPosition(AvatarIKGoal.LeftHand, LHandPos1.position);
		animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,LHandWeight);
	}
}
