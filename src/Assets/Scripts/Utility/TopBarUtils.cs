using UnityEngine;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Marks the home screen's top bar, so it can be switched off once the rooms show.
    /// </summary>
    public class TopBarUtils : MonoBehaviour
    {
        public static TopBarUtils Instance;

        void Awake()
        {
            Instance = this;
        }
    }
}
