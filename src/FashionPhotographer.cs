/*
 * Drives a camera flash from an animated joint: each physics step copies the joint's local z into
 * the light intensity, and a z above 0.01 shows the flash sprite. A 0.12 second lockout follows
 * each flash before it can fire again.
 */
using UnityEngine;

public class FashionPhotographer : Minifig
{
	public GameObject m_FlashSprite;

	public Light m_CameraFlash;
	public Transform m_CameraFlashValueJoint;

	public Transform m_Model;

	private bool m_CanFlash = true;

	void FixedUpdate()
	{
		m_CameraFlash.intensity = m_CameraFlashValueJoint.localPosition.z;

		if(m_CameraFlashValueJoint.localPosition.z > 0.01f && m_CanFlash)
		{
			CameraFlash();
		}
	}

	public void CameraFlash()
	{
		m_CanFlash = false;
		m_FlashSprite.SetActive(true);
		
		Invoke("EnableFlash", 0.12f);		   
	}

	private void EnableFlash()
	{
		m_CanFlash = true;
	}

	public void ShowPhoto()
	{
		BrickManager.Instance.SendMessage("ShowPhoto");

		Invoke("OutroEnded", 2.0f);
	}
}
