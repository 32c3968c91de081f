/*
 * Drops the child BrickGroups of m_SuperGroup one at a time at a spawn point, and ends the scene
 * once all have been released. Start either begins play and counts it in PlayerPrefs, or shows the
 * post-room screen when the room is done and not replayed. Activate releases the first group after
 * 1.5 s, and each later group waits for a mouse click. m_DisableInput stays set from that click
 * until ReleaseGroup has dropped the whole group. After the last group, Completed hides the touch
 * indicator, triggers the minifig and zooms out.
 */
using UnityEngine;
using System.Collections;

public class BrickBuilder : BrickManager
{
	[Header("Brick Builder")]
	public Transform m_BrickSpawnPoint;
	public SFXController m_SFXController;
	
	/// <summary>
	/// This is the index of the next child group to release. It is advanced before ReleaseGroup
	/// finishes, so the end check there sees the updated count.
	/// </summary>
	private int m_PlayStep = 0;
	
	override protected void Start()
	{
		base.Start();

		// Null room settings fall to the else branch, so the post-room screen shows without play.
		if(UnityUtilities.CurrentRoomSettings != null && (UnityUtilities.CurrentRoomSettings.IsCompleted() == false || UnityUtilities.CurrentRoomSettings.isReplay == true))
		{
			PlayerPrefs.SetInt("BrickBuilderTimesPlayed", PlayerPrefs.GetInt("BrickBuilderTimesPlayed") + 1);
			
			Activate();
		}
		else
		{
			m_DisableInput = true;
			if (PostRoomController.Instance != null)
				PostRoomController.Instance.Activate(postRoomPicture, postRoomBackgrounds, true);

			if (RoomBackButton.Instance != null)
				RoomBackButton.Instance.Hide();
		}
	}
	
	public override void Activate()
	{
		m_DisableInput = true;

		// The group is fetched now, but m_PlayStep only advances inside the delayed callback;
		// input stays locked meanwhile, so no click can reuse this index.
		BrickGroup t_Group = m_SuperGroup.transform.GetChild(m_PlayStep).gameObject.GetComponent<BrickGroup>();

		UnityUtilities.ExecuteAfterDelay(this, 1.5f, () =>
		{
			StartCoroutine(ReleaseGroup(t_Group));
			m_PlayStep++;
		});

		base.Activate();

	}
	
	protected override void Update()
	{
		
		//If this input is from the mouse, the player is a Computer User
		if( !m_DisableInput && Input.GetMouseButtonDown(0) )
		{
		    // Locking before OnInput makes further clicks ignored until ReleaseGroup reopens
		    // input.
		    m_DisableInput = true;
			OnInput();
		}

		base.Update();
	}
	
	void OnInput()
	{
		BrickGroup[] t_Groups = m_SuperGroup.GetComponentsInChildren<BrickGroup>();
		
		// This is true only on the click that releases the last child group. For example, with 4
		// child groups, Activate releases index 0 and clicks release 1, 2 and 3; the dust plays
		// when m_PlayStep is 3.
		if(m_PlayStep == m_SuperGroup.transform.childCount-1 && !m_MagicDustPlayed)
		{
			Vector3 mouse = Input.mousePosition;
			// The z value sets the depth, so the particle appears 5 units in front of the camera
			// under the cursor.
			mouse.z = 5;
			
			Vector3 mousepos = Camera.main.ScreenToWorldPoint(mouse);
			Instantiate(m_MagicDustParticle, mousepos, Quaternion.Euler(45, 225, 45));
			
			m_SFXController.PlaySFX(SFXController.SFX.Sparkle, SFXController.SpecialClip.CAGreen);
		}

		BrickGroup t_Group = m_SuperGroup.transform.GetChild(m_PlayStep).gameObject.GetComponent<BrickGroup>();

		m_PlayStep++;

    	StartCoroutine(ReleaseGroup(t_Group));
	}
	
	IEnumerator ReleaseGroup(BrickGroup i_Group)
	{
		float t_Spread = 1;
		float t_ForceAmplitude = 5;
		
		Brick[] t_Bricks = i_Group.GetComponentsInChildren<Brick>();
		// Bricks go in pairs: the inner block advances i to the next brick and the loop's
		// increment passes both, so each 0.05 s wait drops two bricks. For example, 20 bricks take
		// about 0.5 s. A brick without a Rigidbody skips that iteration's wait.
		for(int i = 0; i < t_Bricks.Length; i++)
		{
		    Rigidbody rb = t_Bricks[i].GetComponent<Rigidbody>();
            if(rb == null)
                continue;

		    t_Bricks[i].gameObject.GetComponent<Rigidbody>().isKinematic = false;
			// VelocityChange adds to velocity regardless of mass. The first brick of a pair gets
			// +5 to +10 on x, -15 on y and -5 to 5 on z.
			t_Bricks[i].gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(t_ForceAmplitude, t_ForceAmplitude * 2), -15, Random.Range(-t_ForceAmplitude, t_ForceAmplitude)), ForceMode.VelocityChange);
			
			// The brick is placed within 1 unit on x, 0.25 on y and 2 on z of the spawn point.
			t_Bricks[i].transform.position = m_BrickSpawnPoint.transform.position + new Vector3(Random.Range(-t_Spread, t_Spread), Random.Range(-t_Spread/4.0f, t_Spread/4.0f), Random.Range(-t_Spread*2, t_Spread*2));
			t_Bricks[i].transform.Rotate(Random.Range(-20.0f, 20.0f), Random.Range(-90.0f, 90.0f), Random.Range(-20.0f, 20.0f));
			
			// After 7.5 s, FreezePhysics makes the body kinematic unless UnfreezePhysics cancels
			// it first.
			t_Bricks[i].gameObject.SendMessage("FreezePhysicsTimed", 7.5f);

			if(i+1 < t_Bricks.Length)
			{
				i++;
				
				rb = t_Bricks[i].GetComponent<Rigidbody>();
                if(rb == null)
                    continue;

				t_Bricks[i].gameObject.GetComponent<Rigidbody>().isKinematic = false;
				// The second brick of a pair gets an x push of -5 to 5, and below it is tilted up
				// to 90 degrees on each axis.
				t_Bricks[i].gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-t_ForceAmplitude, t_ForceAmplitude), -15, Random.Range(-t_ForceAmplitude, t_ForceAmplitude)), ForceMode.VelocityChange);
			
				t_Bricks[i].transform.position = m_BrickSpawnPoint.transform.position + new Vector3(Random.Range(-t_Spread, t_Spread), Random.Range(-t_Spread/4.0f, t_Spread/4.0f), Random.Range(-t_Spread*2, t_Spread*2));
				t_Bricks[i].transform.Rotate(Random.Range(-90.0f, 90.0f), Random.Range(-90.0f, 90.0f),Random.Range(-90.0f, 90.0f));
				
				t_Bricks[i].gameObject.SendMessage("FreezePhysicsTimed", 7.5f);
			}
			
			yield return new WaitForSeconds(0.05f);
		}

		
		// This counts the BrickGroup components under m_SuperGroup, not its child count. When that
		// count is reached it waits 1 s and completes; otherwise clicking reopens.
		if( m_PlayStep >= m_SuperGroup.GetComponentsInChildren<BrickGroup>().Length ) 
		{
			yield return new WaitForSeconds(1f);
			Completed();
		}
		else
		{
			m_DisableInput = false;
		}
	}
	
	IEnumerator DelayedDisablePhysics(Brick i_Brick)
	{
		yield return new WaitForSeconds(3.25f);
		
		i_Brick.gameObject.GetComponent<Rigidbody>().isKinematic = true;
	}

	IEnumerator DelayedEnableInput(float i_Time)
	{
		yield return new WaitForSeconds(i_Time);
		
		m_DisableInput = false;
	}

	override public void Completed()
	{
		// GameObject.Find sees only active objects, so an indicator already hidden is left alone.
		GameObject t_TouchIndicator = GameObject.Find("Touch Indicator");
		if (t_TouchIndicator != null)
		{
			t_TouchIndicator.SetActive(false);
		}
		
		m_Minifig.GetComponent<Animator>().SetTrigger("Completed");
		
		OutroCameraZoom();
	}
}
