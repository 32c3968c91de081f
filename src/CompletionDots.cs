/*
 * Steps a four-stage progress display: each Forward call raises progress by one, ending the
 * previous dot's animation and starting the next, and Reset goes back to the title with all dots
 * hidden. dots needs at least four entries, with Animators on the first three.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompletionDots : MonoBehaviour
{
    public Text title;
    public GameObject[] dots;
    int progress = 0;

    private void Start()
    {
    }

    public void Reset()
    {
        // A pending delayed step of an earlier run is dropped.
        StopAllCoroutines();
        progress = 0;
        title.enabled = true;
        dots[0].SetActive(false);
        dots[1].SetActive(false);
        dots[2].SetActive(false);
        dots[3].SetActive(false);
    }

    public void Forward()
    {
        // The first step waits 0.667 s before hiding the title and showing dot 0 together with
        // dots[3], which never gets a trigger here.
        if (progress == 0)
        {
            UnityUtilities.ExecuteAfterDelay(this, 0.667f, () =>
            {
                title.enabled = false;
                dots[3].SetActive(true);
                dots[0].SetActive(true);
                dots[0].GetComponent<Animator>().SetTrigger("StartButton");
            });
        }
        else if (progress == 1)
        {
            // Each middle step ends the previous dot before starting the next, so only one dot is
            // in its start state at a time.
            dots[0].GetComponent<Animator>().SetTrigger("EndButton");
            dots[1].SetActive(true);
            dots[1].GetComponent<Animator>().SetTrigger("StartButton");
        }
        else if (progress == 2)
        {
            dots[1].GetComponent<Animator>().SetTrigger("EndButton");
            dots[2].SetActive(true);
            dots[2].GetComponent<Animator>().SetTrigger("StartButton");
        }
        else if (progress == 3)
        {
            dots[2].GetComponent<Animator>().SetTrigger("EndButton");
            dots[0].GetComponent<Animator>().SetTrigger("ExitButton");
            dots[1].GetComponent<Animator>().SetTrigger("ExitButton");
            dots[2].GetComponent<Animator>().SetTrigger("ExitButton");
            // The dots are deactivated 0.667 s after the Exit triggers, so the exit animations
            // can play.
            UnityUtilities.ExecuteAfterDelay(this, 0.667f, () =>
            {
                dots[0].SetActive(false);
                dots[1].SetActive(false);
                dots[2].SetActive(false);
                dots[3].SetActive(false);
            });
        }

        // progress grows on every call, so calls after the fourth match no branch and change only
        // the counter.
        progress++;
    }
}
