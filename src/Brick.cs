/*
 * Moves one brick through its scripted motions and switches its physics on and off. Awake records
 * the local pose. MoveBack flies the brick along an arc back to that pose over about two seconds.
 * PopBrick makes the brick hop and swell once in place. FreezePhysicsTimed schedules
 * FreezePhysics, which makes the Rigidbody kinematic. UnfreezePhysics cancels that pending call
 * and releases the body; other components reach it by message name.
 */
using UnityEngine;
using System.Collections;

public class Brick : MonoBehaviour
{
	[HideInInspector]
	public int m_RefID = -1;
	
	[Header("Blueprint")]
	public Vector3 m_BlueprintPosition;
	public Quaternion m_BlueprintRotation;
	
	/// <summary>
	/// Awake overwrites this field with the transform's local pose, so inspector values are
	/// replaced; MoveBack returns the brick to this pose.
	/// </summary>
	public Vector3 m_InitialPosition;
	public Quaternion m_InitialRotation;

	[Header("Build effects")]
	public bool m_OverrideBuildMode;
	public BrickManager.BuildMode m_BuildMode;
	public bool m_OverrideBounciness;
	[Range(0.0f, 1.0f)] public float m_Bounciness = 0.1f;
	public bool m_OverrideShakeIntensity;
	[Range(0.0f, 10.0f)] public float m_ShakeIntensity = 4.0f;
	public bool m_OverrideMaxScale;
	[Range(1.0f, 2.0f)] public float m_MaxScale = 1.2f;
	public bool m_OverridePopInTime;
	public float m_PopInTime = 0.5f;
	
	[Header("Build settings")]
	public bool m_OverrideBuildTime;
	public float m_BuildTime = 2.0f;
	public bool m_OverrideParabolaHeight;
	public float m_BuildParabolaHeight = 4.0f;
	public bool m_OverrideParabolaHeightDifferenceWeight;
	public float m_BuildParabolaHeightDifferenceWeight = 1.0f;
	
	[HideInInspector]
	public bool m_HasSuperPart;
	
	[Header("Animation")]
	public Transform m_AnimationParent;
	
	private bool m_IsPopping = false;

    public void Awake()
	{
		m_InitialPosition = this.gameObject.transform.localPosition;
		m_InitialRotation = this.gameObject.transform.localRotation;
	}
	
	public void ReturnBrick()
	{
		// There is no guard here, so a second call runs a second MoveBack alongside the first.
		this.StartCoroutine("MoveBack");
	}
	
	IEnumerator MoveBack()
	{
		// The sound controller is found by object name on each call, so an active object of that
		// name must be in the scene or this throws.
		GameObject.Find("SFXController").GetComponent<SFXController>().PlaySFX(SFXController.SFX.PullApart, SFXController.SpecialClip.CAGreen);
		
		// t_MoveVector follows the straight path only; the arc offset is added only when writing
		// the transform, so it never builds up in the path.
		Vector3 t_MoveVector = this.gameObject.transform.localPosition;
		Vector3 t_EndPoint = m_InitialPosition;
		
		float t_TotalDistance = Vector3.Distance(t_MoveVector, t_EndPoint);
		float t_TotalTravelTime = 2f;
		float t_TravelledDistance = 0.0f;
		
		// Position and rotation are both spread over the same two seconds so they arrive together;
		// each step uses fixedDeltaTime to match the WaitForFixedUpdate yield.
		float t_Speed = t_TotalDistance / t_TotalTravelTime;
		
		float t_ParabolaMaxHeight = 2f + Random.Range(1.8f, 2.3f);

		float t_RotationDistance = Quaternion.Angle(this.gameObject.transform.localRotation, m_InitialRotation);
		float t_RotationSpeed = t_RotationDistance / t_TotalTravelTime;
		
		// At zero distance the loop never runs, so the rotation is not restored either.
		while(t_TravelledDistance < t_TotalDistance)
		{
			float t_RotStep = t_RotationSpeed * Time.fixedDeltaTime;
			this.gameObject.transform.localRotation = Quaternion.RotateTowards(this.gameObject.transform.localRotation, m_InitialRotation, t_RotStep);
			
			// Progress is measured before this step's move, so the arc lags one step. After the
			// final move, one more pass sees full progress, where sin(pi) is zero, and the brick
			// ends on m_InitialPosition.
			t_TravelledDistance = t_TotalDistance - Vector3.Distance(t_MoveVector, t_EndPoint);

			t_MoveVector = Vector3.MoveTowards(t_MoveVector, t_EndPoint, t_Speed * Time.fixedDeltaTime);

			// For example, at half the distance sin(pi * 0.5) = 1 gives the full peak of 3.8 to
			// 4.3 units; at both ends the offset is zero.
			float t_YOffset = Mathf.Sin(Mathf.PI * t_TravelledDistance/t_TotalDistance) * t_ParabolaMaxHeight;
			
			
			this.gameObject.transform.localPosition = new Vector3(t_MoveVector.x, t_MoveVector.y + t_YOffset, t_MoveVector.z);

			yield return new WaitForFixedUpdate();
		}
	}
	
	public IEnumerator PopBrick()
	{
		if(m_IsPopping)
			yield break;
			
		m_IsPopping = true;
		
		// The hop lasts one second and rises 0.9 to 1.1 units in world space; only y is driven,
		// from the starting height.
		float t_ParabolaMaxHeight = 1f + Random.Range(-0.1f, 0.1f);
		Vector3 t_OriginalPosition = transform.position;
		
		float t_TotalTime = 1.0f;
		float t_TimePassed = 0f;
		
		while(t_TimePassed < t_TotalTime)
		{
			t_TimePassed += Time.fixedDeltaTime;
			
			float t_YOffset = Mathf.Sin(Mathf.PI * t_TimePassed/t_TotalTime) * t_ParabolaMaxHeight;

			transform.position = new Vector3(transform.position.x, t_OriginalPosition.y + t_YOffset, transform.position.z);
			
			// The scale factor goes from 1 to 1.2 at mid-hop (t 0.5 gives 1 + 1 * 0.2) and back,
			// keeping the -1 sign on x and z throughout.
			transform.localScale = new Vector3(-1f, 1f, -1f) * (1f + Mathf.Sin(Mathf.PI * t_TimePassed/t_TotalTime) * (1.2f - 1f));

			yield return new WaitForFixedUpdate();
		}
		
		m_IsPopping = false;
	}
	
	void FreezePhysicsTimed(float i_Time)
	{
		Invoke("FreezePhysics", i_Time);
	}
	
	void FreezePhysics()
	{
		if(GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().isKinematic = true;
	}
	
	void UnfreezePhysics()
	{
		// Cancelling the pending freeze keeps a brick that was released here from turning
		// kinematic when the old timer fires.
		if(IsInvoking("FreezePhysics"))
		{
			CancelInvoke("FreezePhysics");
		}

		if(GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().isKinematic = false;
	}
}
