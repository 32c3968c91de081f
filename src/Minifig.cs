/*
 * Base minifig that sets its own Completed animator trigger and passes the outro's end to the
 * brick manager.
 */
using UnityEngine;

public class Minifig : MonoBehaviour
{
    protected virtual void Completed()
    {
        this.GetComponent<Animator>().SetTrigger("Completed");
    }

    void OutroEnded()
    {
        Debug.Log("Outro ended here, starting transition");
        BrickManager.Instance.OutroEnded();
    }
}
