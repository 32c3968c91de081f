/*
 * Runs a dress-up scene on top of BrickManager. In the first phase, each click drops a random prop
 * from one of four slot lists onto the catwalk model. Four more clicks then pose the model and fly
 * one dropped prop per slot to its joint, and the last of them calls Completed to start the outro.
 * m_DisableInput gates clicks: it is set on each click and cleared again when the drop or equip
 * animation allows. Start either activates the scene, counting plays in PlayerPrefs, or, for a
 * finished room that is not a replay, hands over to the post-room screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterCreator : BrickManager
{
	[Header("Character Creator")]
	public GameObject m_Photo;
	public GameObject m_Model;
	public Transform m_Hair;
	public GameObject m_FallingStuff;

	public Transform m_DropPoint;

	public float m_DropHeight = 12.0f;
	public float m_DropForce = 35.0f;

	[Header("Joints")]
	public Transform m_LeftHand;
	public Transform m_RightHand;
	public Transform m_Head;
	public Transform m_Back;

	[Header("Attachments")]
	public float m_EquipTime = 0.5f;

	public List<Transform> m_LeftHandAttachments;
	public List<Transform> m_RightHandAttachments;
	public List<Transform> m_HeadAttachments;
	public List<Transform> m_BackAttachments;

	/// <summary>
	/// Props already dropped, per slot; the equip phase picks from these, so each slot needs at
	/// least one drop before then.
	/// </summary>
	private List<Transform> m_DroppedLeftHandAttachments = new List<Transform>();
	private List<Transform> m_DroppedRightHandAttachments = new List<Transform>();
	private List<Transform> m_DroppedHeadAttachments = new List<Transform>();
	private List<Transform> m_DroppedBackAttachments = new List<Transform>();

	/// <summary>
	/// Counts clicks: steps 0-27 drop props, steps 28-31 pose and equip one slot each, and reaching
	/// 32 triggers Completed.
	/// </summary>
	private int m_Step = 0;

	private enum Slot
	{
		LeftHand,
		RightHand,
		Head,
		Back
	};

	/// <summary>
	/// Set by Completed so that MoveProp leaves input disabled once the last prop is equipped.
	/// </summary>
	private bool m_OutroBegan = false;

	protected override void Start()
	{
		base.Start();

		// Plays the scene when the room is unfinished or marked as a replay; otherwise input stays
		// off and the post-room screen takes over.
		if(UnityUtilities.CurrentRoomSettings != null && (UnityUtilities.CurrentRoomSettings.IsCompleted() == false || 
			UnityUtilities.CurrentRoomSettings.isReplay == true))
		{
			PlayerPrefs.SetInt("CharacterCreatorTimesPlayed",PlayerPrefs.GetInt("CharacterCreatorTimesPlayed") + 1);

			Activate();
		}
		else
		{
			m_DisableInput = true;

			if(PostRoomController.Instance != null)
			{
				PostRoomController.Instance.Activate(postRoomPicture, postRoomBackgrounds, true);
			}

			if(RoomBackButton.Instance != null)
			{
				RoomBackButton.Instance.Hide();
			}
		}
	}
								 
	public override void Activate()
	{
		m_DisableInput = true;

		// Clicks stay blocked from here until EnableInput runs. SendMessage on
		// BrickManager.Instance, as CatwalkModel uses, reaches that method when the instance is
		// this object.
		Invoke("StartIntro", 0.5f);

		base.Activate();
	}

	protected override void Update()
	{
		if(!m_DisableInput && Input.GetMouseButtonDown(0))
		{
			// Disabling input before Advance makes one click equal one step; each path through
			// Advance later reopens input or leaves it off for the outro.
			m_DisableInput = true;		
			Advance(Input.mousePosition);
		}

		base.Update();
	}

	private void Advance(Vector3 i_TouchPos)
	{
		if(m_Step < 28)
		{
			SelectRandomPropAndDrop();
			++m_Step;
		}
		else
		{
			CatwalkModel t_Model = m_Model.GetComponent<CatwalkModel>();

			// Equip clicks count only while the model stands still in the middle lane; any other
			// click is ignored and input is reopened.
			if(t_Model.m_ModelPosition == 0 && t_Model.m_Walking == false)
			{
				m_Model.GetComponent<Animator>().SetTrigger("Pose");
				++m_Step;

				// m_Step is 29 to 32 here, so the cast yields LeftHand, RightHand, Head and Back
				// in that order.
				EquipRandomProp((Slot)(m_Step - 29));

				if(m_Step >= 32)
				{
					Completed(i_TouchPos);
				}
			}
			else
			{
				m_DisableInput = false;
			}
		}
	}

	private void SelectRandomPropAndDrop(int i_Override = -1)
	{
		int t_Rand;

		// The default of -1 picks a slot at random; any other value forces that slot.
		if(i_Override == -1)
		{
			t_Rand = Random.Range(0, 4);
		}
		else
		{
			t_Rand = i_Override;
		}

		switch(t_Rand)
		{
			case 0:
				if(m_LeftHandAttachments.Count > 0)
				{
					int t_Index = Random.Range(0, m_LeftHandAttachments.Count);

					// The prop moves to its dropped list, so it is never dropped twice and the
					// equip phase can choose it later.
					StartCoroutine("DropProp", m_LeftHandAttachments[t_Index]);

					m_DroppedLeftHandAttachments.Add(m_LeftHandAttachments[t_Index]);

					m_LeftHandAttachments.RemoveAt(t_Index);
				}
				else
				{
					// An empty slot passes the drop on through the cycle 0, 1, 2, 3, 0; for
					// example, with no left-hand props left, a right-hand prop drops instead.
					SelectRandomPropAndDrop(1);
				}
				break;
			case 1:
				if(m_RightHandAttachments.Count > 0)
				{
					int t_Index = Random.Range(0, m_RightHandAttachments.Count);

					StartCoroutine("DropProp", m_RightHandAttachments[t_Index]);

					m_DroppedRightHandAttachments.Add(m_RightHandAttachments[t_Index]);

					m_RightHandAttachments.RemoveAt(t_Index);
				}
				else
				{
					SelectRandomPropAndDrop(2);
				}
				break;
			case 2:
				if(m_HeadAttachments.Count > 0)
				{
					int t_Index = Random.Range(0, m_HeadAttachments.Count);

					StartCoroutine("DropProp", m_HeadAttachments[t_Index]);

					m_DroppedHeadAttachments.Add(m_HeadAttachments[t_Index]);

					m_HeadAttachments.RemoveAt(t_Index);
				}
				else
				{
					SelectRandomPropAndDrop(3);
				}
				break;
			case 3:
				if(m_BackAttachments.Count > 0)
				{
					int t_Index = Random.Range(0, m_BackAttachments.Count);

					StartCoroutine("DropProp", m_BackAttachments[t_Index]);

					m_DroppedBackAttachments.Add(m_BackAttachments[t_Index]);

					m_BackAttachments.RemoveAt(t_Index);
				}
				else
				{
					SelectRandomPropAndDrop(0);
				}
				break;
		}

		// Once every slot list is empty, the model is sent back to the middle lane, which Advance
		// needs before it will equip.
		if((m_LeftHandAttachments.Count == 0) && (m_RightHandAttachments.Count == 0) && (m_HeadAttachments.Count == 0) && (m_BackAttachments.Count == 0))
		{
			m_Model.SendMessage("ReturnToMiddle");
		}
	}

	private IEnumerator DropProp(Transform i_Prop)
	{
		// Reopens input 0.2 seconds into the drop, while the prop is still animating.
		Invoke("EnableInput", 0.2f);

		i_Prop.position = m_DropPoint.position;

		i_Prop.Rotate(Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f));

		float t_TotalTime = 0.1f; 
		float t_TimePassed = 0.0f;

		// Grows the prop from near 0 to full size over 0.1 seconds of fixed steps; with 0.02
		// second steps the scale goes 0.2, 0.4 and so on up to 1.0.
		while(t_TimePassed < t_TotalTime)
		{
			t_TimePassed += Time.fixedDeltaTime;
			
			float t_Scale = t_TimePassed / t_TotalTime;
			
			i_Prop.localScale = new Vector3(t_Scale, t_Scale, t_Scale);
			
			yield return new WaitForFixedUpdate();
		}

		i_Prop.localScale = new Vector3(1, 1, 1);

		yield return new WaitForSeconds(0.075f);

		// Physics switches on only after the pop-in, then a downward velocity change of
		// m_DropForce throws the prop at the model.
		i_Prop.GetComponent<Rigidbody>().isKinematic = false;
		i_Prop.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;

		i_Prop.GetComponent<Rigidbody>().AddForce(0.0f, -1*m_DropForce, 0.0f, ForceMode.VelocityChange);
	}

	private void EnableInput()
	{
		m_DisableInput = false;
	}

	private void EquipRandomProp(Slot i_Slot)
	{
		m_DisableInput = true;

		switch(i_Slot)
		{
			case Slot.LeftHand:
				// The chosen prop stays in its dropped list; MoveProp makes it kinematic and pulls
				// it off the floor.
				StartCoroutine(MoveProp(m_DroppedLeftHandAttachments[Random.Range(0, m_DroppedLeftHandAttachments.Count)], m_LeftHand));
				break;
			case Slot.RightHand:
				StartCoroutine(MoveProp(m_DroppedRightHandAttachments[Random.Range(0, m_DroppedRightHandAttachments.Count)], m_RightHand));
				break;
			case Slot.Head:
				StartCoroutine(MoveProp(m_DroppedHeadAttachments[Random.Range(0, m_DroppedHeadAttachments.Count)], m_Head));
				break;
			case Slot.Back:
				StartCoroutine(MoveProp(m_DroppedBackAttachments[Random.Range(0, m_DroppedBackAttachments.Count)], m_Back));
				break;
		}
	}

	private IEnumerator MoveProp(Transform i_Prop, Transform i_Joint)
	{
		i_Prop.GetComponent<Rigidbody>().isKinematic = true;
		i_Prop.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.None;

        float t_InitialBuildTime = m_EquipTime;
        float t_RemainingBuildTime = t_InitialBuildTime;

        Vector3 t_InitialScale = i_Prop.localScale;

        float t_MaxScale = 1.15f;

        float t_ParabolaMaxHeight = 2.0f;

        Vector3 t_MoveVector = i_Prop.transform.position;
        Vector3 t_StartPoint = i_Prop.transform.position;

        bool t_HairRemoved = false;

        // Each fixed step recomputes speed as remaining distance over remaining time, so the prop
        // arrives at about m_EquipTime even if the joint moves; the loop ends within 0.25 units.
        while(Vector3.Distance(i_Prop.transform.position, i_Joint.transform.position) > 0.25f)
        {
            float t_RemainingDistance = Vector3.Distance(i_Prop.transform.position, i_Joint.transform.position);
            float t_Speed = t_RemainingDistance / t_RemainingBuildTime;

            float t_RemainingRotationDistance = Quaternion.Angle(i_Prop.transform.rotation, i_Joint.transform.rotation);
            float t_RotationSpeed = t_RemainingRotationDistance / t_RemainingBuildTime;

            float t_RotStep = t_RotationSpeed * Time.fixedDeltaTime;

            i_Prop.transform.rotation = Quaternion.RotateTowards(i_Prop.transform.rotation, i_Joint.transform.rotation, t_RotStep);

            t_MoveVector = Vector3.MoveTowards(t_MoveVector, i_Joint.transform.position, t_Speed * Time.fixedDeltaTime);

            // The sine of the fraction travelled adds an arc. At halfway, sin(pi/2) = 1, so the
            // prop rises 2 units, and the scale line below peaks at 1.15 times there.
            float t_YOffset = (Mathf.Sin(Mathf.PI*(Vector3.Distance(t_StartPoint, t_MoveVector)/Vector3.Distance(t_StartPoint, i_Joint.transform.position))))*t_ParabolaMaxHeight;
            i_Prop.transform.position = new Vector3(t_MoveVector.x, t_MoveVector.y + t_YOffset, t_MoveVector.z);

            i_Prop.transform.localScale = t_InitialScale * ((1.0f + (Mathf.Sin(Mathf.PI*(Vector3.Distance(t_StartPoint, t_MoveVector)/Vector3.Distance(t_StartPoint, i_Joint.transform.position))))*(t_MaxScale - 1.0f)));

            t_RemainingBuildTime -= Time.fixedDeltaTime;

            // For a head prop, the hair starts shrinking once less than 10% of the equip time
            // remains; with 0.5 seconds that is the last 0.05 seconds.
            if((t_RemainingBuildTime/t_InitialBuildTime) < 0.1f && (i_Joint == m_Head) && t_HairRemoved == false)
            {
                t_HairRemoved = true;
                StartCoroutine("RemoveHair");
            }

            yield return new WaitForFixedUpdate();
        }

        i_Prop.transform.position = i_Joint.transform.position;
        // Parenting to the joint makes the prop follow the model's animation from now on.
        i_Prop.transform.parent = i_Joint;


		yield return new WaitForSeconds(0.08f);

		// Reopens input unless Completed has already begun the outro.
		m_DisableInput = m_OutroBegan;
	}

	private IEnumerator RemoveHair()
	{
		float t_TotalTime = 0.25f; 
		float t_TimePassed = 0.0f;
		
		while(t_TimePassed < t_TotalTime)
		{
			t_TimePassed += Time.fixedDeltaTime;
			
			float t_Scale = 1.0f - (t_TimePassed / t_TotalTime);
			
			m_Hair.localScale = new Vector3(t_Scale, t_Scale, t_Scale);
			
			yield return new WaitForFixedUpdate();
		}
		
		m_Hair.localScale = new Vector3(0, 0, 0);
	}

	public void ShowPhoto()
	{
		m_Photo.SetActive(true);
		StartCoroutine(AnimatePhoto());
	}

	IEnumerator AnimatePhoto()
	{
		float t_TotalTime = 0.5f; 
		float t_TimePassed = 0.0f;

		while(t_TimePassed < t_TotalTime)
		{
			t_TimePassed += Time.fixedDeltaTime;

			// Over 0.5 seconds the photo grows from 0 to about full size while turning one full
			// circle; at t = 0.25 the scale is 0.5 and the angle 180 degrees.
			float t_Scale = t_TimePassed * 2.0f;

			m_Photo.transform.localScale = new Vector3(t_Scale, t_Scale, t_Scale);

			float t_Rotation = t_TimePassed * 2.0f * 360.0f;

			m_Photo.transform.rotation = Quaternion.AngleAxis(t_Rotation, new Vector3(0.0f, 0.0f, 1.0f));

			yield return new WaitForFixedUpdate();
		}
	}

	private void StartIntro()
	{
		m_Model.GetComponent<Animator>().SetFloat("Speed", 1.0f);
	}

	public override void Completed(Vector3 i_TouchPos)
	{
		m_OutroBegan = true;

		// The minifig and falling-stuff object are placed at the model before the outro animation
		// and the base completion run.
		m_Minifig.transform.position = m_Model.transform.position;

		m_FallingStuff.transform.position = m_Model.transform.position;
		m_FallingStuff.GetComponent<Animator>().SetTrigger("Completed");

		base.Completed(i_TouchPos);
	}
}
