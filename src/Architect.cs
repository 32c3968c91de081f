/*
 * Forwards a ShowCity request to the shared BrickManager instance by message.
 */
using UnityEngine;

public class Architect : Minifig
{
    public void ShowCity()
    {
        BrickManager.Instance.SendMessage("ShowCity");
    }
}
