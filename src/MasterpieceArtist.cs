/*
 * Minifig whose Hatch method sends HatchMessage to the current brick manager.
 */
using UnityEngine;

public class MasterpieceArtist : Minifig
{
    void Hatch()
    {
        BrickManager.Instance.SendMessage("HatchMessage");
    }
}
