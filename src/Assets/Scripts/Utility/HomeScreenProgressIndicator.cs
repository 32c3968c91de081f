using UnityEngine;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// An indicator on the progress panel. Its first-time animation plays once; the pref keeps it
    /// from playing again until the game is reset.
    /// </summary>
    public class HomeScreenProgressIndicator : MonoBehaviour
    {
        public void FirstCompletion()
        {
            GetComponent<Animator>().SetTrigger("FirstCompletion");

            PlayerPrefs.SetInt("FirstProgressIndicatorAnimation", 1);
        }
    }
}
