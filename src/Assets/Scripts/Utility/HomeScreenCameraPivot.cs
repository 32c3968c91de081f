using UnityEngine;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// The pivot the home screen camera hangs from. It eases its rotation toward rotationGoal
    /// every frame, so the house turns to the chosen room.
    /// </summary>
    public class HomeScreenCameraPivot : MonoBehaviour
    {
        public static HomeScreenCameraPivot Instance;

        [Range(0.0f, 1.0f)]
        public float adjustSpeed = 0.1f;

        [HideInInspector]
        public Quaternion rotationGoal;

        void Awake()
        {
            Instance = this;
            rotationGoal = transform.localRotation;
        }

        void Update()
        {
            // As in CameraController, adjustSpeed is the fraction covered per physics tick.
            float speed = adjustSpeed * Time.deltaTime * (1 / Time.fixedDeltaTime);
            transform.localRotation = Quaternion.Lerp(transform.localRotation, rotationGoal, speed);
        }
    }
}
