/*
 * Drives a CharacterController and Animator from the keyboard: releasing space gives one frame of
 * upward motion and sets the jump animation state, while a grounded frame without a jump sets
 * state 4.
 */
using UnityEngine;

public class ANimationSettings : MonoBehaviour {
	CharacterController controller;
	Animator animator;
	public int jumpSpeed=5;
	public int jumpAnim =6;
	// Use this for initialization
	void Start () {
		controller = GetComponent<CharacterController> ();
		animator = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Rebuilt every frame, so vertical speed does not carry over from one frame to the next.
		Vector3 moveDirection = Vector3.zero;
		if (Input.GetKeyUp ("space")) {
			moveDirection.y = jumpSpeed;
			animator.SetInteger("State", jumpAnim);
		}

		if (!controller.isGrounded) {
			moveDirection.y -= 9.8f * Time.deltaTime;
		} else if (moveDirection.y == 0) {
			animator.SetInteger("State", 4);
			Debug.Log("Run state");


		}

		controller.Move (moveDirection * Time.deltaTime);
	}
}
