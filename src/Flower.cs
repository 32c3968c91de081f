using UnityEngine;

/// <summary>
/// Holds how many top groups a sneeze knocks loose.
/// </summary>
public class Flower : MonoBehaviour {

	public int m_SneezeAmount;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
