/*
 * Saves the material colour at Awake so that Colorize can restore it after DeColorize has set the
 * material to white.
 */
using DG.Tweening;
using UnityEngine;

public class HomeScreenMaterialContainer : MonoBehaviour
{
    private Color m_ColoredColor;

    void Awake()
    {
        m_ColoredColor = GetComponent<Renderer>().material.color;
    }

    public void Colorize()
    {
        GetComponent<MeshRenderer>().material.color = m_ColoredColor;
    }

    public void DeColorize()
    {
        GetComponent<Renderer>().material.color = Color.white;
    }
}
