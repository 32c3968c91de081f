/*
 * On press, locks game input for 0.5 s, selects this InputField, focuses the formatter and reports
 * validity; that check runs after OnFocus has emptied the code.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RegistrationInputReceiver : MonoBehaviour, IPointerDownHandler
{
    public RegistrationInputFormatter inputField;
    public RegistrationController controller;

    public void OnPointerDown(PointerEventData eventData)
    {
        GameInitializer.Instance.LockInput(0.5f);
        GetComponent<UnityEngine.UI.InputField>().Select();
        inputField.OnFocus();
        inputField.gameObject.GetComponent<RegistrationInput>().CheckValidity(controller);
    }
}
