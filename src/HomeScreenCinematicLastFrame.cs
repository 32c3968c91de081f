/*
 * Exposes intro and outro sprite fields for assignment in the Unity inspector.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class HomeScreenCinematicLastFrame : MonoBehaviour 
{
	public Sprite m_IntroImage;
	public Sprite m_OutroImage;

	void Start () 
	{
		
	}
	
	void Update () 
	{
	
	}
}
