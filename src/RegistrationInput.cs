/*
 * Checks one PIN field and reports the result to the RegistrationController. CheckValidity takes
 * the raw text from the required RegistrationInputFormatter and marks this field's
 * RegistrationTypes entry complete or not. It also recolours the field and moves its indicator
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RegistrationInputFormatter))]
public class RegistrationInput : MonoBehaviour {

    private RegistrationInputFormatter formatter;

    public RegistrationTypes registrationType;

    public Image inputColorImage;

    private void Awake()
    {
        formatter = GetComponent<RegistrationInputFormatter>();
    }

    public void CheckValidity(RegistrationController controller)
    {
        if(formatter == null)
        {
            // Fetched here as well, in case this runs before Awake has set it.
            formatter = GetComponent<RegistrationInputFormatter>();
        }
        // Valid only with exactly 9 characters that are not all 'X'.
        var result = formatter.rawInput.Length == 9 && formatter.rawInput != "XXXXXXXXX";
        controller.SetRegistrationProgress(registrationType, result);
        inputColorImage.color = result ? controller.colorComplete : controller.colorIncomplete;

        var p = inputColorImage.transform.localPosition;

        // The indicator rises to y 125 only while the field has focus and is invalid; otherwise it
        // sits at y -5.
        if(formatter.isInFocus && !result)
        {   
            inputColorImage.transform.localPosition = new Vector3(p.x, 125f, p.z);
        }
        else
        {
            inputColorImage.transform.localPosition = new Vector3(p.x, -5f, p.z);
        }
    }
}
