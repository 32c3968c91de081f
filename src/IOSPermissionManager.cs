/*
 * Holds two callback slots, library and photos, each taking an IOSPermissions value.
 */
using UnityEngine;

public class IOSPermissionManager : MonoBehaviour
{
    public delegate void IOSPermissionCallback(IOSPermissions permission);

    public IOSPermissionCallback libraryCallback = null;
    public IOSPermissionCallback photosCallback = null;
}
