/*
 * On click, selects this InputField, calls the formatter's OnFocus and plays the button's pressed
 * animation 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RegistrationInputReceiver_New : MonoBehaviour, IPointerClickHandler
{
    public RegistrationInputFormatter_New inputField;
    public ButtonAnimator buttonAnimator;

    public void OnPointerClick(PointerEventData eventData)
    {
        GetComponent<UnityEngine.UI.InputField>().Select();
        inputField.OnFocus();
    
        buttonAnimator.Pressed(0);
    }
}
