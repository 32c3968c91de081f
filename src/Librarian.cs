/*
 * Relays calls to BrickManager.Instance as messages; Resume becomes EnableInput, which History
 * defines.
 */
using UnityEngine;

public class Librarian : Minifig {


	public void Resume()
	{
		BrickManager.Instance.SendMessage("EnableInput");
	}

	public void DominoStart()
	{
		BrickManager.Instance.SendMessage("DominoStart");
	}
}
