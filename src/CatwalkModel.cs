/*
 * Reacts when objects land on a catwalk model: each distinct collider name gets at most one
 * reaction, picked at random among a react pose, a lane step, or one of three drop animations.
 * m_ModelPosition tracks a lane from -1 to 1. After ReturnToMiddle arrives by message, Update
 * walks the model back toward 0 one step at a time, waiting for StopWalking to clear m_Walking
 * before each further step.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatwalkModel : Minifig
{
	[HideInInspector]
	public int m_ModelPosition = 0;

	[HideInInspector]
	public bool m_Walking = false;

	private bool m_Immune = false;

	private bool m_ReturnToMiddle = false;

	/// <summary>
	/// Names of colliders already handled; a repeated name is ignored, so two objects sharing a
	/// name get only one reaction.
	/// </summary>
	private List<string> m_Collided = new List<string>();

	void Update()
	{
		if(m_ReturnToMiddle && !m_Walking && m_ModelPosition != 0)
		{
			if(m_ModelPosition == -1)
			{
				GetComponent<Animator>().SetTrigger("WalkForwards");
				m_ModelPosition += 1;
				m_Walking = true;
			}
			else if(m_ModelPosition == 1)
			{
				GetComponent<Animator>().SetTrigger("WalkBackwards");
				m_ModelPosition -= 1;
				m_Walking = true;
			}
		}
	}

	private void EnableInput()
	{
		BrickManager.Instance.SendMessage("EnableInput");
	}

	void OnTriggerEnter(Collider i_Other)
	{
		foreach(string collider in m_Collided)
		{
			if(collider == i_Other.name)
			{
				return;
			}
		}

		m_Collided.Add(i_Other.name);

		if(!m_Immune)
		{
			// Range(0, 11) yields 0 to 10: 0-4 set React and also play a drop, 5-8 only play a
			// drop, and 9-10 step to another lane instead.
			int t_RandNum = Random.Range(0, 11);

			if(t_RandNum < 5)
			{
				GetComponent<Animator>().SetBool("React", true);
			}
			if(t_RandNum > 8)
			{
				CancelInvoke("DisableImmunity");
				// Positions -1 and 0 step forward and position 1 steps back; the model stays
				// immune until DisableImmunity fires after the walk.
				if(m_ModelPosition < 1)
				{
					GetComponent<Animator>().SetTrigger("WalkForwards");
					Invoke("DisableImmunity", 1.05f);
					m_ModelPosition += 1;
					m_Walking = true;
				}
				else if(m_ModelPosition > -1)
				{
					GetComponent<Animator>().SetTrigger("WalkBackwards");
					Invoke("DisableImmunity", 1.6f);
					m_ModelPosition -= 1;
					m_Walking = true;
				}
				m_Immune = true;

				GameObject.Find("SFXController").GetComponent<SFXController>().PlaySFX(SFXController.SFX.Drop, SFXController.SpecialClip.CAGreen);
				return;
			}

			t_RandNum = Random.Range(0, 3);

			GameObject.Find("SFXController").GetComponent<SFXController>().PlaySFX(SFXController.SFX.Drop, SFXController.SpecialClip.CAGreen);

			if(t_RandNum == 0)
			{
				GetComponent<Animator>().SetTrigger("Drop1");
			}
			else if(t_RandNum == 1)
			{
				GetComponent<Animator>().SetTrigger("Drop2");
			}
			else if(t_RandNum == 2)
			{
				GetComponent<Animator>().SetTrigger("Drop3");
			}
		}
	}

	private void ReturnToMiddle()
	{
		CancelInvoke("DisableImmunity");
		m_Immune = true;
		m_ReturnToMiddle = true;
	}

	private void DisableImmunity()
	{
		m_Immune = false;
	}

	private void StopWalking()
	{
		m_Walking = false;
	}

	private void Reacted()
	{
		GetComponent<Animator>().SetBool("React", false);
	}
}
