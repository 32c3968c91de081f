/*
 * Plays a drop sound when this brick collides while below a height of 5.5, using the SFX
 * controller taken from the BrickBuilder beside BrickManager in Start; a timer advanced every
 * frame throttles repeated brick-on-brick hits.
 */
using UnityEngine;

public class BrickPhysicsSFX : MonoBehaviour
{

	private SFXController m_SFXController;

	private float m_TimeSinceLastClip = 0.0f;
	private float m_TimeBetweenClips = 0.35f;

	void Start()
	{
		m_SFXController = BrickManager.Instance.gameObject.GetComponent<BrickBuilder>().m_SFXController;

	}

	void Update()
	{
		m_TimeSinceLastClip += Time.deltaTime;
	}

	void OnCollisionEnter(Collision i_Other)
	{
		if(this.transform.position.y < 5.5f)
		{
			// Floor hits always play once, skipping the 0.35 second throttle that limits
			// brick-on-brick clicks.
			if(i_Other.gameObject.name == "MD_floor")
			{
				m_SFXController.PlaySFX(SFXController.SFX.Drop, SFXController.SpecialClip.CAGreen);
				m_TimeSinceLastClip = 0.0f;
				return;
			}
			else if(m_TimeSinceLastClip < m_TimeBetweenClips)
			{
				return;
			}

			// Resetting the timer here means any further non-floor hit within the next 0.35
			// seconds stays silent.
			m_TimeSinceLastClip = 0.0f;
			m_SFXController.PlaySFX(SFXController.SFX.Drop, SFXController.SpecialClip.CAGreen);
		}
	}
}
