/*
 * Holds two palettes of shades, asked for with a count of 10, from a default and an alternate
 * colour.
 */
using UnityEngine;

public class RoomColorScheme {

    public Color[] defaultColors;
    public Color[] alternateColors;

    public RoomColorScheme(Color defaultColor, Color alternateColor) {
        this.defaultColors = UnityUtilities.GetColorShades(defaultColor, 10);
        this.alternateColors = UnityUtilities.GetColorShades(alternateColor, 10); ;
    }
}
