/*
 * Drives the actor figure in the film mini-game. StoryLab calls Act for each action the player
 * picks, and later calls Reset and then repeats the same calls to replay the take. Act starts one
 * movement coroutine or animator change at a time, guarded by m_Acting and m_Lying. The movement
 * coroutines turn the figure toward a floor-level target and wait until it comes within 4 units.
 * Start stores the camera, rope and heart positions that UpdateCamera and Reset return to, and
 * Update keeps the camera tracking the figure once m_FollowWithCamera is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActorMinifig : MonoBehaviour
{
	public GameObject m_Rope;
	/// <summary>
	/// Captured in Start so Reset can put the rope back after a take.
	/// </summary>
	Vector3 m_RopeInitialPosition;
	public GameObject m_SpookyProp;
	public GameObject m_Ghost;
    public GameObject m_Heart;
    Vector3 m_HeartInitialPosition;

	public GameObject m_Camera;
	/// <summary>
	/// The camera's local position at start; UpdateCamera adds the figure's floor position to it.
	/// </summary>
	Vector3 m_DefaultCameraTransform;
	[HideInInspector]
	public bool m_FollowWithCamera = false;
	public float m_CameraHeight;
	public float m_CameraDistance;

	void Start ()
	{
		m_DefaultCameraTransform = m_Camera.transform.localPosition;
		m_RopeInitialPosition = m_Rope.transform.position;
        m_HeartInitialPosition = m_Heart.transform.position;
	}

	void Update ()
	{
		if (m_FollowWithCamera)
			UpdateCamera ();
	}

	public void UpdateCamera ()
	{
		// Sets the camera's local position to the stored offset plus the figure's x and z, with z
		// pushed by m_CameraDistance, then lifts it in world space; e.g. a figure at (3,0,2),
		// distance 10 and default (0,1,0) give local (3,1,12) before the height is added.
		m_Camera.transform.localPosition = m_DefaultCameraTransform + new Vector3 (transform.position.x, 0f, transform.position.z + m_CameraDistance);
		m_Camera.transform.position += new Vector3 (0f, m_CameraHeight, 0f);
	}

	public void SetGenre (StoryLab.FilmGenre i_Genre)
	{
		// Each genre hides the props of the other two; None leaves all three props showing.
		if (i_Genre == StoryLab.FilmGenre.Action) {
			m_SpookyProp.SetActive (false);
			m_Heart.SetActive (false);
		} else if (i_Genre == StoryLab.FilmGenre.Horror) {
			m_Rope.SetActive (false);
			m_Heart.SetActive (false);
		} else if (i_Genre == StoryLab.FilmGenre.Love) {
			m_Rope.SetActive (false);
			m_SpookyProp.SetActive (false);
		}
	}

	/// <summary>
	/// Returns the figure to the origin, stops its running action and clears the walk and lie
	/// poses so playback starts from the same state as recording.
	/// </summary>
	public void Reset ()
	{
		// Stops any running move or heart-rise coroutine so it cannot keep driving the figure
		// after the reset.
		StopAllCoroutines ();
		m_Acting = false;
		GetComponent<Animator> ().SetBool ("Turn Left", false);
		GetComponent<Animator> ().SetBool ("Turn Right", false);
		GetComponent<Animator> ().SetBool ("Walk", false);
		transform.position = new Vector3 (0f, 0f, 0f);

		if (m_Lying) {
			GetComponent<Animator> ().SetBool ("Lie", false);
			m_Lying = false;
		}

		m_Rope.transform.position = m_RopeInitialPosition;
        m_Heart.transform.position = m_HeartInitialPosition;
	}

	bool m_Acting = false;
	bool m_Lying = false;

	public void Act (StoryLab.FilmAction i_FilmAction)
	{
		// While an action runs, new input is dropped; a lying figure instead spends the next
		// action on standing up, whatever that action is.
		if (m_Acting && !m_Lying)
			return;
		else if (m_Lying) {
			GetComponent<Animator> ().SetBool ("Lie", false);
			m_Lying = false;
			return;
		}

		m_FollowWithCamera = true;

		if (i_FilmAction == StoryLab.FilmAction.MoveLeft) {
			// These offsets are in world space from the current position, not relative to the
			// figure's facing.
			StartCoroutine (ActorMove (new Vector3 (5f, 0f, -5f)));

		} else if (i_FilmAction == StoryLab.FilmAction.MoveRight) {
			StartCoroutine (ActorMove (new Vector3 (-5f, 0f, 5f)));

		} else if (i_FilmAction == StoryLab.FilmAction.Jump) {
			ActorJump ();

		} else if (i_FilmAction == StoryLab.FilmAction.Crouch) {
			ActorLie ();

		} else if (i_FilmAction == StoryLab.FilmAction.ClimbRope) {
			StartCoroutine (ActorMoveToObject (m_Rope));

		} else if (i_FilmAction == StoryLab.FilmAction.GetSpooked) {
			StartCoroutine (ActorMoveToObject (m_SpookyProp));
		}else if(i_FilmAction == StoryLab.FilmAction.FindLove)
        {
            StartCoroutine(ActorMoveToObject(m_Heart));
        }
	}

	public IEnumerator ActorMove (Vector3 i_Offset)
	{
		m_Acting = true;

		Vector3 t_Destination = transform.position + i_Offset;
		Animator t_Anim = GetComponent<Animator> ();

		// The loop only turns the figure and sets animator flags and never changes position
		// itself, so it ends only when the walk animation or something else carries the figure
		// within 4 units.
		while (Vector3.Distance (transform.position, t_Destination) > 4f) {
			Vector3 t_Forward = new Vector3 (transform.forward.x, 0f, transform.forward.z);
			Vector3 t_DestinationDir = new Vector3 ((t_Destination - transform.position).x, 0f, (t_Destination - transform.position).z);

			float t_Angle = Vector3.Angle (t_Forward, t_DestinationDir);
			Vector3 t_Cross = Vector3.Cross (t_Forward, t_DestinationDir);

			// More than 7.5 degrees off course, the figure turns in place; a negative y on the
			// cross product means the target lies to its left.
			if (t_Angle > 7.5f) {
				t_Anim.SetBool ("Walk", false);
				if (t_Cross.y < 0) {
					t_Anim.SetBool ("Turn Right", false);
					t_Anim.SetBool ("Turn Left", true);
				} else {
					t_Anim.SetBool ("Turn Left", false);
					t_Anim.SetBool ("Turn Right", true);
				}
			} else {
				t_Anim.SetBool ("Turn Left", false);
				t_Anim.SetBool ("Turn Right", false);
				t_Anim.SetBool ("Walk", true);

				// Steers at 50 degrees per second while walking, scaled by the fixed step to match
				// WaitForFixedUpdate.
				transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation (t_DestinationDir), 50f * Time.fixedDeltaTime);
			}

			yield return new WaitForFixedUpdate ();
		}

		t_Anim.SetBool ("Turn Left", false);
		t_Anim.SetBool ("Turn Right", false);
		t_Anim.SetBool ("Walk", false);

		m_Acting = false;
	}

	/// <summary>
	/// Jump and lie set m_Acting and leave it set until StoppedActing or Reset clears it.
	/// </summary>
	void ActorJump ()
	{
		m_Acting = true;

		GetComponent<Animator> ().SetTrigger ("Jump");
	}

	void ActorLie ()
	{
		m_Acting = true;
		m_Lying = true;

		GetComponent<Animator> ().SetBool ("Lie", true);
	}

	public IEnumerator ActorMoveToObject (GameObject i_GO)
	{
		m_Acting = true;

		Animator t_Anim = GetComponent<Animator> ();

		// Only the distance across the floor counts, so a target above the figure, such as the
		// risen heart, can still be reached.
		while (Vector3.Distance (transform.position, new Vector3 (i_GO.transform.position.x, transform.position.y, i_GO.transform.position.z)) > 4f) {
			Vector3 t_Forward = new Vector3 (transform.forward.x, 0f, transform.forward.z);
			Vector3 t_Destination = new Vector3 ((i_GO.transform.position - transform.position).x, 0f, (i_GO.transform.position - transform.position).z);

			float t_Angle = Vector3.Angle (t_Forward, t_Destination);
			Vector3 t_Cross = Vector3.Cross (t_Forward, t_Destination);

			if (t_Angle > 7.5f) {
				t_Anim.SetBool ("Walk", false);
				if (t_Cross.y < 0) {
					t_Anim.SetBool ("Turn Right", false);
					t_Anim.SetBool ("Turn Left", true);
				} else {
					t_Anim.SetBool ("Turn Left", false);
					t_Anim.SetBool ("Turn Right", true);
				}
			} else {
				t_Anim.SetBool ("Turn Left", false);
				t_Anim.SetBool ("Turn Right", false);
				t_Anim.SetBool ("Walk", true);

				transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation (t_Destination), 50f * Time.fixedDeltaTime);
			}

			yield return new WaitForFixedUpdate ();
		}

		t_Anim.SetBool ("Turn Left", false);
		t_Anim.SetBool ("Turn Right", false);
		t_Anim.SetBool ("Walk", false);

		// Only the heart branch clears m_Acting here; after reaching the rope or the spooky prop,
		// the flag stays set.
		if (i_GO == m_Rope) {

		} else if (i_GO == m_SpookyProp) {
			// Wakes the ghost at the same moment as the figure's spooked reaction.
			m_Ghost.GetComponent<Animator> ().SetTrigger ("Awake");
			GetComponent<Animator> ().SetTrigger ("Spooked");
		} else if (i_GO == m_Heart) {
            StartCoroutine(MoveHeart());
            m_Acting = false;
        }
	}

	public IEnumerator MoveHeart()
	{
		Vector3 t_MoveVector = m_Heart.transform.position;
		// The two-argument Vector3 leaves z at 0, so the heart rises 20 units straight up.
		Vector3 t_EndPoint = t_MoveVector + new Vector3(0, 20);

		float t_TotalDistance = Vector3.Distance(t_MoveVector, t_EndPoint);
		float t_TotalTravelTime = 8f;
		float t_TravelledDistance = 0;
		// 20 units over 8 seconds is 2.5 units per second; at a 0.02 s fixed step, each step moves
		// 0.05 units.
		float t_Speed = t_TotalDistance / t_TotalTravelTime;

		while(t_TravelledDistance < t_TotalDistance)
		{
			// Distance is measured before the step, so the loop runs one extra step after the
			// heart arrives, and MoveTowards leaves the heart where it is.
			t_TravelledDistance = t_TotalDistance - Vector3.Distance(t_MoveVector, t_EndPoint);
			t_MoveVector = Vector3.MoveTowards(t_MoveVector, t_EndPoint, t_Speed * Time.fixedDeltaTime);
			m_Heart.transform.position = new Vector3(t_MoveVector.x, t_MoveVector.y, t_MoveVector.z);
			// Spins the heart at 100 degrees per second while it rises.
			m_Heart.transform.Rotate(0, Time.fixedDeltaTime * 100, 0);

			yield return new WaitForFixedUpdate();
		}

	}

	/// <summary>
	/// Clears the acting guard left set by jump, lie and the rope and spooky walks; no method here
	/// calls it.
	/// </summary>
	void StoppedActing ()
	{
		m_Acting = false;
	}
}
