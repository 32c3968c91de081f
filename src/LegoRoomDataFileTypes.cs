/*
 * Enumerates seven room data file kinds and three registration types, each numbered from zero by
 * default.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public enum LegoRoomDataFileTypes
{
    THUMBNAIL_WITH_DECORATION,
    THUMBNAIL,
    IMAGE,
    VIDEO,
    IMAGE_WITH_DECORATION,
    VIDEO_MOBILE,
    BRICK_DATA
}

public enum RegistrationTypes
{
    WRISTBAND,
    SIX_BRICK,
    TICKET
}
