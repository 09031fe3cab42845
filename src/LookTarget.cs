/*
 * Turns this object every frame to face the assigned target.
 */
using UnityEngine;

public class LookTarget: MonoBehaviour {

	public Transform targetPosition;

	void Update () {
		if (targetPosition != null) {
			gameObject.transform.LookAt(targetPosition);
		}
	}
}
