/*
 * Sends Clicked to this object first. A Brick then goes to BrickManager.BrickClicked; any other
 * object resends OnMouseDown to its parent, so the click climbs the hierarchy.
 */
using UnityEngine;

public class Clickable : MonoBehaviour {

	void OnMouseDown () {
		SendMessage("Clicked", SendMessageOptions.DontRequireReceiver);
		Brick t_Brick = gameObject.GetComponent<Brick>();
		if(t_Brick == null)
		{
			transform.parent.SendMessage("OnMouseDown");
		}
		else
		{
			BrickManager.Instance.BrickClicked(gameObject.GetComponent<Brick>());
		}
	}
}
