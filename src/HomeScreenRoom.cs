using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings of one room on the home screen. The room's pieces in the house show its colour as
/// strongly as the colour strength says, from grey at 0 to the full wall colour at 1.
/// </summary>
[Serializable]
public class HomeScreenRoom
{
    public string sceneName;
    public string roomKey;
    public int sceneOrderNumber;

    [HideInInspector]
    public bool isReplay;

    public Transform roomCenter;
    public List<MeshRenderer> roomPieces = new List<MeshRenderer>();

    public HomeScreenRoomColors colors = new HomeScreenRoomColors();

    public Sprite smallIcon;
    public Sprite icon;
    public Sprite minifigImage;

    private static readonly Color NeutralColor = new Color(0.8f, 0.8f, 0.8f, 1f);

    private int m_Index;
    private float m_ColorStrength;

    /// <summary>
    /// index is the room's place in the home screen list, which is also its completion key.
    /// </summary>
    public void Prepare(int index)
    {
        m_Index = index;
    }

    public void SetColorStrenght(float strength)
    {
        m_ColorStrength = strength;

        foreach (MeshRenderer piece in roomPieces)
        {
            piece.material.color = GetColor(true);
        }
    }

    /// <summary>
    /// Animates on the GameInitializer, so the change goes on whatever happens to the caller.
    /// </summary>
    public void SetColorStrenght(float strength, float duration)
    {
        float startStrength = m_ColorStrength;

        UnityUtilities.StartTimedRoutine(GameInitializer.Instance, duration, (progress) =>
        {
            SetColorStrenght(Mathf.Lerp(startStrength, strength, UnityUtilities.CurveS.Evaluate(progress)));
        });
    }

    /// <summary>
    /// The room colour, or with current true the colour the pieces have at the current strength.
    /// </summary>
    public Color GetColor(bool current = false)
    {
        if (current)
        {
            return Color.Lerp(NeutralColor, colors.wallColors.normal, m_ColorStrength);
        }

        return colors.wallColors.normal;
    }

    public bool IsCompleted()
    {
        return HomeScreenController.GetRoomCompleteState(m_Index);
    }

    public HomeScreenRoomColors GetColorScheme()
    {
        return colors;
    }

    public Sprite GetIcon()
    {
        return icon;
    }

    public Sprite GetMinifigImage()
    {
        return minifigImage;
    }

    /// <summary>
    /// The scene name without its prefix, in words: "SC_BrickBuilder" gives "Brick Builder".
    /// </summary>
    public string GetFormattedName()
    {
        string name = sceneName.Replace("SC_", "");
        string formatted = "";

        for (int i = 0; i < name.Length; i++)
        {
            if (i > 0 && char.IsUpper(name[i]))
            {
                formatted += " ";
            }

            formatted += name[i];
        }

        return formatted;
    }
}
