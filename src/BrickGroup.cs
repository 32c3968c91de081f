/*
 * Carries per-group build settings, with each Override flag next to the value it governs. The
 * effect fields mirror those on Brick, and there are added frequency, build time and height
 * fields. It has no behaviour; BrickBuilder releases these components as children of its super
 * group.
 */
using UnityEngine;

public class BrickGroup : MonoBehaviour
{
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
	public bool m_OverrideBuildFrequency;
	public float m_BuildFrequency = 0.025f;
	public bool m_OverrideBuildTime;
	public float m_BrickBuildTime = 2.0f;
	public bool m_OverrideHeight;
	public float m_BrickHeight = 4.0f;
	public bool m_OverrideHeightDifference;
	public float m_BrickHeightDifference = 1.0f;
}
