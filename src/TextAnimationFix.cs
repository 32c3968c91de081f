/*
 * Each frame copies the parent Image's alpha onto this Text, keeping the text's own RGB; does
 * nothing if either is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAnimationFix : MonoBehaviour
{

    void Update()
    {
        if (GetComponent<Text>() == null || transform.parent.GetComponent<Image>() == null) {
            return;
        }

        Color c = GetComponent<Text>().color;
		GetComponent<Text>().color = new Color(c.r, c.g, c.b, transform.parent.GetComponent<Image>().color.a);
    }
}
