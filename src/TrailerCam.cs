/*
 * Turns this object part of the way toward a target each physics step, using the first
 * VehicleParent in the scene when no target is assigned.
 */
using UnityEngine;

public class TrailerCam : MonoBehaviour {
	public Transform lookAtTarget;
	public float lookAtSpeed = 5;

	void FixedUpdate () {
		if(lookAtTarget == null)
			lookAtTarget = GameObject.FindObjectOfType<VehicleParent>().tr;
		transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(lookAtTarget.position - transform.position,Vector3.up),lookAtSpeed * Time.fixedDeltaTime);
	}
}
