/*
 * Relays its events to the brick manager's EnableInput and ScaffoldFall handlers.
 */
using UnityEngine;

public class StoryLabMinifig : MonoBehaviour {

	void EnableInput(){
		BrickManager.Instance.SendMessage("EnableInput");
	}

	void Turn(){
		BrickManager.Instance.SendMessage("ScaffoldFall");
	}
}
