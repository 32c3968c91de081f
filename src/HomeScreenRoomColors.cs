using System;
using UnityEngine;

/// <summary>
/// A room's colours: the title bricks and texts after a room, and the walls of the room.
/// </summary>
[Serializable]
public class HomeScreenRoomColors
{
    [Serializable]
    public class TitleColors
    {
        public Color main;
        public Color secondary;
        public Color tertiary;
        public Color text;
        public Color contrast;
        public Color secondaryText;
    }

    [Serializable]
    public class WallColors
    {
        public Color normal;
        public Color dark;
        public Color light;
    }

    public TitleColors titleColors = new TitleColors();
    public WallColors wallColors = new WallColors();
}
