/*
 * Holds a skeleton object reference; its Start and Update methods do nothing.
 */
using UnityEngine;

public class AnimatedConstruction : MonoBehaviour
{
    public GameObject m_Skeleton;

    void Start()
    {

    }

    void Update()
    {

    }
}
