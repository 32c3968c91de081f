using UnityEngine;

/// <summary>
/// Forwards its Sneeze animation event to the room via a message.
/// </summary>
public class FlowerArtist : Minifig {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Sneeze()
	{
		BrickManager.Instance.SendMessage("Sneeze");
	}
}
