/*
 * Forwards the figure's events to the brick manager by message name and fires any animator trigger
 * it is given by name.
 */
using UnityEngine;

public class CrashTestDummy : Minifig
{

    void Start()
    {

    }

    void Update()
    {

    }

    void CompletedTD(string i_Trigger)
    {
        GetComponent<Animator>().SetTrigger(i_Trigger);
    }

    void Crash()
    {
        BrickManager.Instance.SendMessage("Crash");
    }

    void BuildComplete()
    {
        BrickManager.Instance.SendMessage("BuildComplete");
    }
}
