/*
 * Runs a room of four houses, each a BrickGroup built one child per click; a finished house fades
 * its bricks from the shared base material back to their saved materials and animates its minifig.
 * BrickClicked moves the clicked house's next child and advances that house's counter, and
 * BuildComplete reads the same counters and the completion flags to celebrate at most one newly
 * finished house per call. Once every counter reaches its house's child count, Completed plays the
 * magic dust and calls the base completion four seconds later. ShowCity pans the camera while
 * fading shadows, then a white flash swaps the scene for m_SpriteAnim before OutroEnded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LEGOTracking;

public class CityArchitect : BrickManager {

    [Header("City Architect")]
    public GameObject m_SpriteAnim;

	/// <summary>
	/// BrickClicked tells the houses apart by GameObject name, so each house needs a distinct name;
	/// its children are the bricks, moved in child order.
	/// </summary>
	public BrickGroup m_RedHouse;
	public BrickGroup m_BlueHouse;
	public BrickGroup m_YellowHouse;
	public BrickGroup m_GreenHouse;

	/// <summary>
	/// Index of each house's next child to move. Starting at 1 means child 0 is never moved by a
	/// click: for a house with 4 children, clicks move children 1, 2 and 3, and the state then
	/// reads 4, so the house counts as full.
	/// </summary>
	private int m_RedState = 1;
	private int m_BlueState = 1;
	private int m_YellowState = 1;
	private int m_GreenState = 1;

	public GameObject m_RedMinifig;
	public GameObject m_BlueMinifig;
	public GameObject m_YellowMinifig;
	public GameObject m_GreenMinifig;

	public GameObject m_RedMinifigBubble;
	public GameObject m_BlueMinifigBubble;
	public GameObject m_YellowMinifigBubble;
	public GameObject m_GreenMinifigBubble;

	/// <summary>
	/// Set once a house's completion effects have run, so BuildComplete never repeats them for that
	/// house.
	/// </summary>
	private bool m_RedCompleted = false;
	private bool m_BlueCompleted = false;
	private bool m_YellowCompleted = false;
	private bool m_GreenCompleted = false;

	private bool m_Completed = false;

	private float m_CameraStep;
	public Transform m_TargetPosition;
	public Camera m_Cam;

	public GameObject m_MagicFlash;

    /// <summary>
    /// CityMaterialContainer puts this material on each house brick at start. m_MaterialFadeSpeed
    /// scales how fast FadeColor leaves it and must be positive, or the fade loop never ends.
    /// </summary>
    public Material m_BaseMaterial;
    public float m_MaterialFadeSpeed;

    /// <summary>
    /// Plays the room only when room settings exist and the room is unfinished or a replay, and
    /// counts the visit in PlayerPrefs. With no settings, or a finished room that is not a replay,
    /// input stays off and the post-room screen is shown with the back button hidden.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (UnityUtilities.CurrentRoomSettings != null)
        {
            if (!UnityUtilities.CurrentRoomSettings.IsCompleted() || UnityUtilities.CurrentRoomSettings.isReplay)
            {
                PlayerPrefs.SetInt("CityArchitectTimesPlayed", PlayerPrefs.GetInt("CityArchitectTimesPlayed") + 1);
                Activate();
                return;
            }
        }
        m_DisableInput = true;
        if (PostRoomController.Instance != null)
        {
            PostRoomController.Instance.Activate(postRoomPicture, postRoomBackgrounds, true);
        }
        if (RoomBackButton.Instance != null)
        {
            RoomBackButton.Instance.Hide();
        }
    }
	
    public override void Activate(){
        base.Activate();
    }

    /// <summary>
    /// Checks the houses in red, blue, yellow, green order and handles only the first full house
    /// not yet marked complete. If two houses fill before one call, the second is handled on the
    /// next call.
    /// </summary>
    protected override void BuildComplete()
	{
		if(m_RedState >= m_RedHouse.transform.childCount && !m_RedCompleted)
		{
			// Each object holding a CityMaterialContainer also needs a Brick, because FadeColor is
			// started by name with that Brick as its argument.
			foreach(CityMaterialContainer brick in m_RedHouse.GetComponentsInChildren<CityMaterialContainer>())
			{
				StartCoroutine("FadeColor", brick.gameObject.GetComponent<Brick>());
			}
			m_RedMinifig.GetComponent<Animator>().SetTrigger("Completed");
			GameObject.Find("SFXController").GetComponent<SFXController>().PlaySFX(SFXController.SFX.Special, SFXController.SpecialClip.CARed);
			m_RedCompleted = true;
			UnityUtilities.ExecuteAfterDelay(this, 2.5f, () =>
				{
					m_RedMinifig.GetComponent<faceControllerAttrCtrl>().enabled = false;
					m_RedMinifigBubble.SetActive(false);
				});
		}
		else if(m_BlueState >= m_BlueHouse.transform.childCount && !m_BlueCompleted)
		{
			foreach(CityMaterialContainer brick in m_BlueHouse.GetComponentsInChildren<CityMaterialContainer>())
			{
				StartCoroutine("FadeColor", brick.gameObject.GetComponent<Brick>());
			}
			m_BlueMinifig.GetComponent<Animator>().SetTrigger("Completed");
			GameObject.Find("SFXController").GetComponent<SFXController>().PlaySFX(SFXController.SFX.Special, SFXController.SpecialClip.CABlue);
			m_BlueCompleted = true;
			UnityUtilities.ExecuteAfterDelay(this, 2.5f, () =>
				{
					m_BlueMinifig.GetComponent<faceControllerAttrCtrl>().enabled = false;
					m_BlueMinifigBubble.SetActive(false);
				});
		}
		else if(m_YellowState >= m_YellowHouse.transform.childCount && !m_YellowCompleted)
		{
			foreach(CityMaterialContainer brick in m_YellowHouse.GetComponentsInChildren<CityMaterialContainer>())
			{
				StartCoroutine("FadeColor", brick.gameObject.GetComponent<Brick>());
			}
			m_YellowMinifig.GetComponent<Animator>().SetTrigger("Completed");
			GameObject.Find("SFXController").GetComponent<SFXController>().PlaySFX(SFXController.SFX.Special, SFXController.SpecialClip.CAYellow);
			m_YellowCompleted = true;
			UnityUtilities.ExecuteAfterDelay(this, 2.5f, () =>
				{
					m_YellowMinifig.GetComponent<faceControllerAttrCtrl>().enabled = false;
					m_YellowMinifigBubble.SetActive(false);
				});
		}
		else if(m_GreenState >= m_GreenHouse.transform.childCount && !m_GreenCompleted)
		{
			foreach(CityMaterialContainer brick in m_GreenHouse.GetComponentsInChildren<CityMaterialContainer>())
			{
				StartCoroutine("FadeColor", brick.gameObject.GetComponent<Brick>());
			}
			m_GreenMinifig.GetComponent<Animator>().SetTrigger("Completed");
			GameObject.Find("SFXController").GetComponent<SFXController>().PlaySFX(SFXController.SFX.Special, SFXController.SpecialClip.CAGreen);
			m_GreenCompleted = true;
			UnityUtilities.ExecuteAfterDelay(this, 2.5f, () =>
				{
					m_GreenMinifig.GetComponent<faceControllerAttrCtrl>().enabled = false;
					m_GreenMinifigBubble.SetActive(false);
				});
		}
	}

	/// <summary>
	/// Ignored while input is disabled. The group is looked up on the brick's parent first and then
	/// on its grandparent, so a brick may sit one level inside a sub-object of its house.
	/// </summary>
	public override void BrickClicked(Brick i_ClickedBrick){
		if(m_DisableInput){
			return;
		}
		BrickGroup t_Group = i_ClickedBrick.transform.parent.GetComponent<BrickGroup>();
		if(t_Group == null)
		{
			t_Group = i_ClickedBrick.transform.parent.parent.GetComponent<BrickGroup>();
		}
		if(t_Group.name == m_RedHouse.name)
		{
			// A full house makes the method return here, before the all-houses check. The click
			// that fills the last house still reaches that check, because this test runs before
			// the increment.
			if(m_RedState >= m_RedHouse.transform.childCount)
				return;
			StartMove(m_RedHouse.transform.GetChild(m_RedState).gameObject);
			m_RedState++;
			
		}
		else if(t_Group.name == m_BlueHouse.name)
		{
			if(m_BlueState >= m_BlueHouse.transform.childCount)
				return;
			StartMove(m_BlueHouse.transform.GetChild(m_BlueState).gameObject);
			m_BlueState++;
			
		}
		else if(t_Group.name == m_YellowHouse.name)
		{
			if(m_YellowState >= m_YellowHouse.transform.childCount)
				return;
			StartMove(m_YellowHouse.transform.GetChild(m_YellowState).gameObject);
			m_YellowState++;
			
		}
		else if(t_Group.name == m_GreenHouse.name)
		{
			if(m_GreenState >= m_GreenHouse.transform.childCount)
				return;
			StartMove(m_GreenHouse.transform.GetChild(m_GreenState).gameObject);
			m_GreenState++;
			
		}
		// Completed fires once every counter has reached its house's child count.
		if(m_RedState >= m_RedHouse.transform.childCount &&
		   m_BlueState >= m_BlueHouse.transform.childCount && 
		   m_YellowState >= m_YellowHouse.transform.childCount && 
		   m_GreenState >= m_GreenHouse.transform.childCount )
		{
			Completed( Input.mousePosition );
		}
	}

	private void BuildNextIngroup()
	{
		
	}

	/// <summary>
	/// Hides the object named Touch Indicator if it exists and shows the back button.
	/// m_MagicDustPlayed keeps the dust and sparkle to a single play, and the base completion is
	/// deferred by 4 seconds.
	/// </summary>
	public override void Completed( Vector3 i_MousePos )
	{
        m_Completed = true;
        GameObject t_Indicator = GameObject.Find("Touch Indicator");
        if (t_Indicator != null)
        {
            t_Indicator.SetActive(false);
        }
        if (RoomBackButton.Instance != null)
        {
            RoomBackButton.Instance.Show();
        }

        if (!m_MagicDustPlayed){
            Instantiate(m_MagicDustParticle, new Vector3(10, 15, 10), Quaternion.Euler(45, 225, 45));
            m_MagicDustPlayed = true;
            m_SfxController.PlaySFX(SFXController.SFX.Sparkle, SFXController.SpecialClip.CAGreen);
        }
        UnityUtilities.ExecuteAfterDelay(this, 4f, () =>
        {
            base.Completed(i_MousePos);
        });
    }

    /// <summary>
    /// Blends one brick's renderer material toward the original saved by CityMaterialContainer, one
    /// step per physics update. t_StartMat is the renderer's own material, which each Lerp
    /// rewrites, so every step blends from the values the previous step left. Inside the loop the
    /// factor is t_Lerp * 0.75, so it stays below 0.75, and the last call applies the target at 1.
    /// For example, with a 0.02 step and a speed of 2, t_Lerp gains 0.04 per step and the loop runs
    /// 25 times.
    /// </summary>
    private IEnumerator FadeColor(Brick i_Brick)
	{
		float t_Lerp = 0.0f;
		Material t_StartMat = i_Brick.GetComponent<Renderer>().material;
		Material t_EndMat = i_Brick.gameObject.GetComponent<CityMaterialContainer>().m_Original;
		while(t_Lerp < 1f)
		{
            i_Brick.GetComponent<Renderer>().material.Lerp(t_StartMat, t_EndMat, t_Lerp * 0.75f);
			t_Lerp += Time.fixedDeltaTime * m_MaterialFadeSpeed;
            yield return new WaitForFixedUpdate();
		}
        i_Brick.GetComponent<Renderer>().material.Lerp(t_StartMat, t_EndMat, 1);
	}

	/// <summary>
	/// Checks red, green and blue in that order, which differs from BuildComplete's order. It falls
	/// back to "Yellow" without checking it, so it also returns "Yellow" when all four houses are
	/// complete.
	/// </summary>
	public string GetUnfinishedColor()
	{
		if(!m_RedCompleted)
			return "Red";
		else if(!m_GreenCompleted)
			return "Green";
		else if(!m_BlueCompleted)
			return "Blue";
		return "Yellow";
	}

	/// <summary>
	/// The pan and the shadow fade share the same 1.2-second duration, and the pan starts the flash
	/// once it arrives.
	/// </summary>
	public void ShowCity()
	{
		float t_Time = 1.2f;
		StartCoroutine(PanCameraFixed(t_Time)) ;
		StartCoroutine(FadeShadows(t_Time));
	}

	/// <summary>
	/// Raises the overlay Image's alpha by fixedDeltaTime / i_Time per physics step, so the alpha
	/// climbs by 1 over i_Time from whatever value it starts at. For example, i_Time 0.5 with a
	/// 0.02 step adds 0.04 per step for 25 steps. At the peak the scene swap is hidden behind the
	/// flash, and the alpha then falls for about as many steps as it rose.
	/// </summary>
	private IEnumerator MagicFlash(float i_Time)
	{
		float t_TimePassed = 0f;
		while(t_TimePassed < i_Time)
		{
			t_TimePassed += Time.fixedDeltaTime; 
			m_MagicFlash.GetComponent<Image>().color = new Color(1, 1, 1, m_MagicFlash.GetComponent<Image>().color.a + Time.fixedDeltaTime / i_Time);
			yield return new WaitForFixedUpdate();
		}
		m_Minifig.SetActive(false);
		m_SuperGroup.gameObject.SetActive(false);
		m_SpriteAnim.SetActive(true);

        yield return new WaitForSeconds(0.25f);

		while(t_TimePassed > 0)
		{
			t_TimePassed -= Time.fixedDeltaTime; 
			m_MagicFlash.GetComponent<Image>().color = new Color(1, 1, 1, m_MagicFlash.GetComponent<Image>().color.a - Time.fixedDeltaTime / i_Time);
			yield return new WaitForFixedUpdate();
		}
        yield return new WaitForSeconds(3.25f);
        OutroEnded();
        
    }

	/// <summary>
	/// Lowers the shadow strength of the light on the object named DirectionalLight by a total of
	/// 1, spread evenly over i_Time.
	/// </summary>
	private IEnumerator FadeShadows(float i_Time)
	{
		Light t_DirLight = GameObject.Find("DirectionalLight").GetComponent<Light>();
		float t_TimePassed = 0;
		while(t_TimePassed < i_Time)
		{
			t_TimePassed += Time.fixedDeltaTime;
			t_DirLight.shadowStrength -= Time.fixedDeltaTime / i_Time;
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Both speeds are set so that position and rotation finish in about i_Time. For example, a
	/// 12-unit gap over 1.2 s gives 10 units per second, which is 0.2 units per 0.02 step and about
	/// 60 steps.
	/// </summary>
	private IEnumerator PanCameraFixed(float i_Time)
	{
		float t_TotalDistance = Vector3.Distance(m_Cam.transform.position, m_TargetPosition.position);
		float t_TravelledDistance = 0f;
		float t_Speed = t_TotalDistance / i_Time;

		float t_TotalRotation = Quaternion.Angle(m_Cam.transform.rotation, m_TargetPosition.rotation);
		float t_RotationSpeed = t_TotalRotation / i_Time;

		while(t_TravelledDistance < t_TotalDistance)
		{
			// Distance is measured before each move, so the loop exits on the step after the
			// camera arrives. If the camera already sits on the target, the loop is skipped and
			// the flash starts at once.
			t_TravelledDistance = t_TotalDistance - Vector3.Distance(m_Cam.transform.position, m_TargetPosition.position);
			m_Cam.transform.position = Vector3.MoveTowards(m_Cam.transform.position, m_TargetPosition.position, t_Speed * Time.fixedDeltaTime);
			m_Cam.transform.rotation = Quaternion.RotateTowards(m_Cam.transform.rotation, m_TargetPosition.rotation, t_RotationSpeed * Time.fixedDeltaTime);
			yield return new WaitForFixedUpdate();
		}
		StartCoroutine(MagicFlash(0.5f));
	}

	private IEnumerator PanCameraLerp()
	{
		while(Vector3.Distance(m_Cam.transform.position, m_TargetPosition.position) > 0.1f)
		{
			m_CameraStep += Time.fixedDeltaTime;
			m_Cam.transform.position = Vector3.Lerp(m_Cam.transform.position, m_TargetPosition.position, m_CameraStep / 100);
			m_Cam.transform.rotation = Quaternion.Lerp(m_Cam.transform.rotation, m_TargetPosition.rotation, m_CameraStep / 100);
			yield return new WaitForFixedUpdate();
		}
	}
}
