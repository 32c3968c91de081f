/*
 * Saves the renderer's own material, then shows CityArchitect's base material until FadeColor
 * blends back to the saved one.
 */
using UnityEngine;

public class CityMaterialContainer : MonoBehaviour {

	[HideInInspector]
	public Material m_Original;

	void Start () {
		m_Original = GetComponent<Renderer>().material;
		GetComponent<Renderer>().material = BrickManager.Instance.gameObject.GetComponent<CityArchitect>().m_BaseMaterial;
	}
}
