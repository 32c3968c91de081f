/// <summary>
/// Lists five permission states and a callback interface receiving one.
/// </summary>
public enum IOSPermissions
{
	AUTHORIZED,
    NOT_DETERMINED,
    RESTRICTED,
    DENIED,
    UNKNOWN
}

public interface IOSPermissionCallback2
{
	void HasPermission(IOSPermissions permission);
}
