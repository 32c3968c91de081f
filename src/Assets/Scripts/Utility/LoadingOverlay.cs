using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// The loading screen shown while a room loads: a text, three bricks in the room's colours and
    /// a sound. It starts hidden.
    /// </summary>
    public class LoadingOverlay : MonoBehaviour
    {
        public static LoadingOverlay Instance;

        public Text text;
        public GameObject legoBricks;
        public Image[] brickImages;
        public GameObject fade;

        public AudioSource audioSource;
        public AudioClip loadingSound;

        void Awake()
        {
            Instance = this;
            gameObject.SetActive(false);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void PlaySound()
        {
            audioSource.PlayOneShot(loadingSound);
        }

        /// <summary>
        /// Shows or hides the overlay's own darkened background.
        /// </summary>
        public void EnableFade(bool enable)
        {
            fade.SetActive(enable);
        }

        public void SetText(string loadingText)
        {
            text.text = loadingText;
        }

        /// <summary>
        /// Colours the bricks in order; brickImages needs at least 3 entries.
        /// </summary>
        public void SetBrickColors(Color first, Color second, Color third)
        {
            brickImages[0].color = first;
            brickImages[1].color = second;
            brickImages[2].color = third;
        }
    }
}
