/*
 * Holds inspector-tuned build-effect and build-timing values for a group of bricks; it has no
 * methods, only public fields.
 */
using UnityEngine;

public class BrickSuperGroup : MonoBehaviour
{
    [Header("Build effects")]
    public BrickManager.BuildMode m_BuildMode;

    [Range(0f, 1f)]
    public float m_Bounciness = 0.1f;

    [Range(0f, 10f)]
    public float m_ShakeIntensity = 4f;

    [Range(1f, 2f)]
    public float m_MaxScale = 1.2f;

    public float m_PopInTime = 0.5f;

    [Header("Build settings")]
    public float m_BuildFrequency = 0.025f;
    public float m_BrickBuildTime = 2.0f;
    public float m_BrickHeight = 4.0f;
    public float m_BrickHeightDifference = 1.0f;
}
