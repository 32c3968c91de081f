using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's analytics: screens shown, catalog events, room play and timed actions, all sent
/// through the SDK's tracking manager as an event name and a value.
/// </summary>
public static class Tracking
{
    public enum TimedActionType
    {
        PlayingRoom,
        LoadingRoom,
        LatencyRegistration,
        LatencyFetchMemories,
        LatencyFileDownload
    }

    // Start time of every timed action still running
    private static Dictionary<TimedActionType, float> m_TimedActions = new Dictionary<TimedActionType, float>();
    // Scene of the room being played; null outside a room play
    private static string m_PlayingRoom;

    public static void TimedActionStart(TimedActionType type)
    {
        m_TimedActions[type] = Time.time;
    }

    /// <summary>
    /// Sends the seconds since the matching start. A stop with no running start sends nothing.
    /// </summary>
    public static void TimedActionStop(TimedActionType type)
    {
        float startTime;
        if (!m_TimedActions.TryGetValue(type, out startTime))
        {
            return;
        }

        m_TimedActions.Remove(type);
        Track("TimedAction." + type, (Time.time - startTime).ToString("0.00", CultureInfo.InvariantCulture));
    }

    public static void NavigationState(string state)
    {
        Track("NavigationState", state);
    }

    public static void CatalogEvent(string eventName)
    {
        Track("CatalogEvent", eventName);
    }

    public static void CatalogRoomPlayed(string sceneName)
    {
        m_PlayingRoom = sceneName;
        Track("CatalogRoomPlayed", sceneName);
    }

    public static void CatalogRoomExited(string sceneName)
    {
        m_PlayingRoom = null;
        Track("CatalogRoomExited", sceneName);
    }

    public static void CatalogRoomCompleted(string sceneName)
    {
        m_PlayingRoom = null;
        Track("CatalogRoomCompleted", sceneName);
    }

    /// <summary>
    /// Called every frame from BrickManager.Update; sends one event per tap while a room is played.
    /// </summary>
    public static void CatalogRoomInput()
    {
        if (m_PlayingRoom != null && Input.GetMouseButtonDown(0))
        {
            Track("CatalogRoomInput", m_PlayingRoom);
        }
    }

    private static void Track(string eventName, string value)
    {
        LEGO.Tracking.ModulesTracking.TrackMan(LEGO.LEGOSDK.Modules).Track(eventName, value);
    }
}
