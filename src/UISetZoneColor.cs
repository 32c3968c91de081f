/*
 * Tints the Text, RawImage and Image on its object with a UIZoneColors colour picked by the color
 * field. It polls each frame until UIZoneColors reports it is initialized and then applies the
 * colour once.
 */
using UnityEngine.UI;
using UnityEngine;

public class UISetZoneColor : MonoBehaviour {

    Text textField;
    RawImage rawImage;
    Image image;

    public enum ColorType
    {
        DARK,
        MEDIUM,
        LIGHT,
        CONTRAST,
        TEXTCOLOR,
		TITLEBRICKCOLOR
    }

    public ColorType color = ColorType.MEDIUM;
    public bool autoTextColor = true;
    Color clr;

    bool colorSet;

    void Awake()
    {
    }    

    // Use this for initialization
    void Start () {
        
    }   

    // Update is called once per frame
    void Update () {
	    if (UIZoneColors.initDone)
        {
            if (!colorSet)
            {
                SetColor();               
            }
        }
        else
        {
            // Init is called every frame until initDone is true, and the colour is applied only on
            // a later frame.
            UIZoneColors.Init();
        }
	}

    void SetColor()
    {
        textField = GetComponent(typeof(Text)) as Text;
        rawImage = GetComponent(typeof(RawImage)) as RawImage;
        image = GetComponent(typeof(Image)) as Image;

        switch (color)
        {
            case ColorType.DARK:
                clr = UIZoneColors.dark;
                break;
            case ColorType.MEDIUM:
                clr = UIZoneColors.medium;
                break;
            case ColorType.LIGHT:
                clr = UIZoneColors.light;
                break;
            case ColorType.CONTRAST:
                clr = UIZoneColors.colorContrast;
                break;
            case ColorType.TEXTCOLOR:
                clr = UIZoneColors.textColor;
                break;
            case ColorType.TITLEBRICKCOLOR:
                clr = UIZoneColors.aslTitleBrickColor;
                break;
            default:
                break;
        }

        if (textField != null)
        {
            // With autoTextColor on, a Text always gets the zone text colour whatever the color
            // field says, and clr keeps that value for the image assignments below.
            if (autoTextColor)
            {
                clr = UIZoneColors.textColor;
            }
            textField.color = clr;
        }

        if (rawImage != null)
        {
            rawImage.color = clr;
        }

        if (image != null)
        {
            image.color = clr;
        }

        // Once this is set, Update never applies the colour again, so later UIZoneColors changes
        // are not picked up.
        colorSet = true;

    }
}
