using UnityEngine;

/// <summary>
/// Bootstrap scene; it only moves straight on to scene index 1.
/// </summary>
public class ObbLoader : MonoBehaviour
{
    void Start()
    {
        Application.LoadLevel(1);
    }   
}
