/*
 * Reports to the controller whether the formatter's code is exactly eight characters; for example,
 * 12345678 is valid, but seven or nine characters are not. CheckValidity relies on the formatter
 * cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RegistrationInputFormatter_New))]
public class RegistrationInput_New : MonoBehaviour
{
    private RegistrationInputFormatter_New formatter;
    public RegistrationTypes registrationType;

    public Image inputColorImage;

    private void Awake()
    {
        formatter = GetComponent<RegistrationInputFormatter_New>();
    }

    public void CheckValidity(RegistrationController controller)
    {
        bool isValid = formatter.rawInput.Length == 8;
        controller.SetRegistrationProgress(registrationType, isValid);
    }
}
