using UnityEngine;

/// <summary>
/// Colours of the current room (the zone), read once from UnityUtilities.CurrentRoomSettings.
/// </summary>
public static class UIZoneColors
{
    public static bool initDone;

    public static Color dark;
    public static Color medium;
    public static Color light;
    public static Color colorContrast;
    public static Color textColor;
    public static Color aslTitleBrickColor;

    /// <summary>
    /// Does nothing until a room has been entered; then takes its colours and sets initDone.
    /// </summary>
    public static void Init()
    {
        if (UnityUtilities.CurrentRoomSettings == null)
        {
            return;
        }

        HomeScreenRoomColors colors = UnityUtilities.CurrentRoomSettings.colors;

        dark = colors.wallColors.dark;
        medium = colors.wallColors.normal;
        light = colors.wallColors.light;
        colorContrast = colors.titleColors.contrast;
        textColor = colors.titleColors.text;
        aslTitleBrickColor = colors.titleColors.main;

        initDone = true;
    }
}
