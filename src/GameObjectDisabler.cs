/*
 * Hides its own GameObject as it wakes, so it starts inactive at runtime.
 */
using UnityEngine;

public class GameObjectDisabler : MonoBehaviour
{
    void Awake()
    {
        this.gameObject.SetActive(false);
    }
}
