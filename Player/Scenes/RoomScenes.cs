// The room scenes: one builder per room whose manager is in the game, and the two rooms whose
// scripts are not (their scenes hold no room).
using UnityEngine;

public static class RoomScenes
{
    public static void Register()
    {
        Engine.RegisterScene("SC_BrickBuilder", -1, RoomsA.BrickBuilder);
        Engine.RegisterScene("SC_CreativeLab", -1, RoomsA.CreativeLab);
        Engine.RegisterScene("SC_CritterCreator", -1, RoomsA.CritterCreator);
        Engine.RegisterScene("SC_FishDesigner", -1, RoomsA.FishDesigner);
        Engine.RegisterScene("SC_Garden", -1, RoomsA.Garden);
        Engine.RegisterScene("SC_RoboLab", -1, RoomsA.RoboLab);
        Engine.RegisterScene("SC_Library", -1, RoomsA.Library);
        Engine.RegisterScene("SC_TestDriver", -1, RoomsA.EmptyRoom);
        Engine.RegisterScene("SC_WorldExplorer", -1, RoomsA.EmptyRoom);
        Engine.RegisterScene("SC_CityArchitect", -1, RoomsB.CityArchitect);
        Engine.RegisterScene("SC_CharacterCreator", -1, RoomsB.CharacterCreator);
        Engine.RegisterScene("SC_History", -1, RoomsB.History);
        Engine.RegisterScene("SC_MasterPieceGallery", -1, RoomsB.MasterpieceGallery);
        Engine.RegisterScene("SC_StoryLab", -1, RoomsB.StoryLab);
    }
}
