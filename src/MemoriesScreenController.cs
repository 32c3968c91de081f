using UnityEngine;

/// <summary>
/// The old memories screen; FullscreenMemory reads the file it has open when it closes.
/// </summary>
public class MemoriesScreenController : MonoBehaviour
{
    public static MemoriesScreenController Instance;

    public ILegoRoomDataFile openLargeImage;
    public ILegoRoomDataFile largeObject;

    void Awake()
    {
        Instance = this;
    }
}
