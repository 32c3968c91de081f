/*
 * Shows a nine-character registration code typed into an InputField as a row of Text cells, with
 * dash cells at positions 3 and 7. UpdateDisplay copies the field's text into rawInput and redraws
 * the cells and caret. At nine characters it leaves the field and runs OnUnfocus. OnFocus clears
 * the code and starts a caret blink. OnUnfocus substitutes a grey XXXXXXXXX for an empty code,
 * colours the cells and stops the blink.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(RegistrationInput))]
public class RegistrationInputFormatter : MonoBehaviour
{
    public InputField toFormat;
    public GameObject numberFieldParent;
    public GameObject placeholderText;
    public string spacer;
    public Image caret;
    private Coroutine caretAnimation;
    private bool caretIsVisible;

    public List<Text> numberFields = new List<Text>();
    public string rawInput = string.Empty;
    private int maxCount = 9;
    private string numberString = "0123456789";

    private float lastUpdate;

    public bool isInFocus;
    private Coroutine slideRoutine;
    public float slideUpAmount;

    private bool sliding;
    private Vector3 slideTarget;

    public void Start()
    {
        caretAnimation = null;
        caretIsVisible = false;
    }

    public void UpdateDisplay()
    {
        // Guards against running twice in one frame for the same text, since writing
        // toFormat.text below can raise the field's change event and call back in; a new text in
        // the same frame, such as a pasted code, still updates.
        if (lastUpdate == Time.time && toFormat.text == rawInput)
        {
            return;
        }

        lastUpdate = Time.time;

        rawInput = toFormat.text;

        toFormat.text = rawInput;

        int fieldIndex = 0;
        // Here i counts characters and fieldIndex counts cells; a dash cell undoes i's step, so
        // Count - 2 passes of i cover every cell. For example, with 11 cells and input 1234, cells
        // 0-2 show 1, 2, 3, cell 3 is a black dash and cell 4 shows 4.
        for (int i = 0; i < numberFields.Count - 2; ++i)
        {
            string numberToShow = "0";

            // Empty cells keep the text 0 but are fully transparent.
            numberFields[fieldIndex].color = new Color(0f, 0f, 0f, 0f);

            if (fieldIndex == 3 || fieldIndex == 7)
            {
                // A dash becomes visible once the digits before it exist: cell 3 needs three
                // characters and cell 7 needs six.
                if (rawInput.Length >= i)
                {
                    numberFields[fieldIndex].color = Color.black;
                    numberToShow = "-";
                }
                else
                {
                    numberFields[fieldIndex].color = new Color(0f, 0f, 0f, 0f);
                    numberToShow = "-";
                }
                --i;
            }
            else if (i < rawInput.Length)
            {
                numberFields[fieldIndex].color = Color.black;

                numberToShow = rawInput[i].ToString();
            }
            else if (i == rawInput.Length)
            {
                // The caret goes 10 units left of the next cell to fill, skipping dash cells;
                // after three digits it sits at cell 4.
                caret.transform.position = numberFields[fieldIndex].transform.position - new Vector3(10f, 0f, 0f);
            }

            numberFields[fieldIndex].text = numberToShow;
            ++fieldIndex;
        }

        if (rawInput.Length == maxCount)
        {
            toFormat.DeactivateInputField();
            OnUnfocus();
        }
    }

    private void StartCaretAnimation(bool fade)
    {
        // When each 0.5 s run's callback reports progress exactly 1, it sets the caret colour and
        // starts a run with the flag flipped. caretAnimation always holds the newest run, so
        // OnUnfocus stops the current one.
        caretAnimation = UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
        {
            if (progress == 1f)
            {
                if (fade)
                    caret.color = new Color(0f, 0f, 0f, 0f);
                else
                    caret.color = Color.black;

                StartCaretAnimation(!fade);
            }
        });
    }

    public void Reset()
    {
        // Both values are set equal first, so if UpdateDisplay already ran this frame, its guard
        // skips the redraw.
        toFormat.text = "XXXXXXXXX";
        rawInput = "XXXXXXXXX";
        UpdateDisplay();
    }

    public void OnFocus()
    {
        numberFieldParent.SetActive(true);

        isInFocus = true;

        sliding = true;

        toFormat.text = string.Empty;
        rawInput = string.Empty;

        UpdateDisplay();

        StartCaretAnimation(false);
        caretIsVisible = true;
    }

    public void OnUnfocus()
    {
        // An empty code becomes the placeholder, which is drawn grey; any other code is drawn
        // black.
        if (rawInput.Length == 0)
        {
            toFormat.text = "XXXXXXXXX";
            rawInput = "XXXXXXXXX";
        }

        numberFieldParent.SetActive(!string.IsNullOrEmpty(rawInput));

        isInFocus = false;
        sliding = true;

        Color needToFillinColor = Color.black;
        if (rawInput == "XXXXXXXXX")
        {
            needToFillinColor = new Color(0.75f, 0.75f, 0.75f, 1f);
        }

        int inputIndex = 0;
        // inputIndex counts digits and does not advance at dash cells; colouring stops once it
        // reaches the input length. For example, 1234 colours cells 0-4, while 123 stops at cell 2
        // and also colours the dash cell 3.
        for (int i = 0; i < numberFields.Count; ++i)
        {
            numberFields[i].color = needToFillinColor;
            ++inputIndex;

            if (i == 3 || i == 7)
            {
                --inputIndex;
            }

            if (rawInput.Length <= inputIndex)
            {
                if (i == 2 || i == 6)
                {
                    numberFields[i + 1].color = needToFillinColor;
                }

                break;
           }
        }

        if (caretAnimation != null)
            StopCoroutine(caretAnimation);
        caretAnimation = null;
        caret.color = new Color(0f, 0f, 0f, 0f);
        caretIsVisible = false;
    }

    [ContextMenu("Find number fields")]
    private void FindNumberFields()
    {
        // This editor helper rebuilds the list from the Text children in hierarchy order and
        // renames them InputField0, InputField1 and so on.
        numberFields.Clear();
        int i = 0;
        foreach (Text text in numberFieldParent.GetComponentsInChildren<Text>())
        {
            text.gameObject.name = "InputField" + i;
            numberFields.Add(text);
            ++i;
        }
    }
}
