/// <summary>
/// Android counterpart of IOSPermissionManager.
/// </summary>
public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permission)
    {
        // Only Android asks for runtime permissions, and this build never runs on Android.
        return true;
    }
}
