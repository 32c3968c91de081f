/*
 * Gives other code and animation or UI events one public method per trigger, so they can drive the
 * title brick by method name. Each call looks up the Animator again and only sets a trigger; the
 * controller's transitions do the rest.
 */
using UnityEngine;

/// <summary>
/// A yellow brick of the title animation. Each method fires the Animator trigger of the same name.
/// </summary>
public class YellowBrick : MonoBehaviour
{
    public void Hide()
    {
        GetComponent<Animator>().SetTrigger("Hide");
    }

    public void Show()
    {
        GetComponent<Animator>().SetTrigger("Show");
    }

    /// <summary>
    /// Unity also sends the Reset message to a MonoBehaviour when it is added or reset in the
    /// editor, so this trigger fires then as well.
    /// </summary>
    public void Reset()
    {
        GetComponent<Animator>().SetTrigger("Reset");
    }

    public void Squeeze()
    {
        GetComponent<Animator>().SetTrigger("Squeeze");
    }

    public void Jump()
    {
        GetComponent<Animator>().SetTrigger("Jump");
    }

    public void SetIdle()
    {
        GetComponent<Animator>().SetTrigger("SetIdle");
    }

    public void Blink()
    {
        GetComponent<Animator>().SetTrigger("Blink");
    }

    public void AutoBlink()
    {
        GetComponent<Animator>().SetTrigger("AutoBlink");
    }

    public void Scream()
    {
        GetComponent<Animator>().SetTrigger("Scream");
    }

    public void Cheesy()
    {
        GetComponent<Animator>().SetTrigger("Cheesy");
    }

    public void Happy()
    {
        GetComponent<Animator>().SetTrigger("Happy");
    }
}
