/*
 * Relays Splash to BrickManager.Instance by message, and FishDesigner answers it by playing its
 * splash particle.
 */
using UnityEngine;

public class ScubaDiver : Minifig {

    public GameObject m_FloorHatch;
    
    void Start () {
	
	}
	
	void Update () {
	
	}

    private void Splash()
    {
        BrickManager.Instance.SendMessage("Splash");
    }
}
