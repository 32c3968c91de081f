/*
 * Saves the renderer's own material at start, then swaps in the gallery's shared base material
 * until it fades back.
 */
using UnityEngine;

public class EggShellMaterialContainer : MonoBehaviour
{
    [HideInInspector]
    public Material m_Original;

    private void Start()
    {
        m_Original = GetComponent<Renderer>().material;
        GetComponent<Renderer>().material = BrickManager.Instance.gameObject.GetComponent<MasterpieceGallery>().m_BaseMaterial;
    }
}
