/*
 * Pulses a UI element's scale on a sine wave around its Awake scale: amplitude 0.25 swings it
 * between 0.75 and 1.25 times that size.
 */
using UnityEngine;

public class UIWobble : UIEffect
{
    public float speed = 1;
    public float amplitude = 0.25f;

	RectTransform rTransform;
    Vector3 startScale;

	void Awake()
    {
        rTransform = GetComponent<RectTransform>();
        startScale = rTransform.localScale;
    }

    void Update()
    {
        rTransform.localScale = startScale + startScale * Mathf.Sin(Time.time * speed) * amplitude;
    }
}
