using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(RegistrationInput_New))]
public class RegistrationInputFormatter_New : MonoBehaviour
{
    public InputField toFormat;
    public string spacer;

    public List<Text> numberFields = new List<Text>();
    public string rawInput = string.Empty;
    private int maxCount = 9;
    private string numberString = "0123456789";

    private float lastUpdate;

    /// <summary>
    /// Time.time guard keeps the write to toFormat.text from running this twice in one frame for
    /// the same text; a new text in the same frame still updates.
    /// </summary>
    public void UpdateDisplay()
    {
        if (lastUpdate == Time.time && toFormat.text == rawInput)
        {
            return;
        }

        lastUpdate = Time.time;

        string toInput = toFormat.text;

        rawInput = toInput;

        toFormat.text = rawInput;

        // Slots past the input show a space, so the display clears as characters are deleted.
        for (int i = 0; i < numberFields.Count; ++i)
        {
            string numberToShow = " ";
            if (i < rawInput.Length)
            {
                numberToShow = rawInput[i].ToString();
            }

            numberFields[i].text = numberToShow;
        }

        // Nine characters end editing and run OnUnfocus.
        if (rawInput.Length == maxCount)
        {
            toFormat.DeactivateInputField();
            OnUnfocus();
        }
    }

    public void Reset()
    {
        toFormat.text = string.Empty;
        rawInput = string.Empty;
        UpdateDisplay();
    }

    public void OnFocus()
    {
        
    }

    public void OnUnfocus()
    {

    }
}
