/*
 * Pops a UI element in and out with DOTween. AnimateIn starts it transparent and small, PhaseOneIn
 * fades it in and scales it part way, and PhaseTwoIn finishes the scale to 1, while AnimateOut
 * shrinks and fades it. Timings and eases come from UIParameters.
 */
using DG.Tweening;
using UnityEngine;


public class UIItemAnimation : MonoBehaviour
{
    RectTransform btn;
    CanvasGroup cvg;

	bool isBig;
	
    void Awake()
    {
        if (GetComponent<CanvasGroup>() == null)
        {
            gameObject.AddComponent<CanvasGroup>();
        }
        cvg = GetComponent<CanvasGroup>();
        btn = GetComponent<RectTransform>();
        cvg.alpha = 0;

        // An element wider than a quarter of the screen width or taller than a quarter of its
        // height starts from a larger scale, so on a 1920-pixel-wide screen a width over 480
        // counts as big.
        if (btn.sizeDelta.x > Screen.width/4 || btn.sizeDelta.y > Screen.height / 4)
        {
            isBig = true;
        }
    }

    void Update()
    {

    }

    public void Show()
    {
        AnimateIn();
    }

    public void Show(float delay)
    {
        Invoke("AnimateIn", delay);
    }

    public void Reset()
    {
        btn.DOKill();
        cvg.DOKill();
        cvg.alpha = 0;
        btn.localScale = new Vector3(0.2f, 0.25f, 0.25f);
    }

    public void Hide()
    {
        AnimateOut();
    }

    void AnimateIn()
    {
        cvg = GetComponent<CanvasGroup>();
        btn = GetComponent<RectTransform>();
        btn.DOKill();
        cvg.DOKill();
        cvg.alpha = 0;
		if (isBig) {
			btn.localScale = new Vector3 (0.6f, 0.75f, 0.75f);
		} else {
			btn.localScale = new Vector3 (0.2f, 0.25f, 0.25f);
		}
        PhaseOneIn();
    }

    void AnimateOut()
    {
        btn.DOKill();
        cvg.DOKill();
        cvg.alpha = 1;
        btn.localScale = new Vector3(1, 1, 1);

        cvg.DOFade(0, UIParameters.durationOut).SetEase(UIParameters.easeFastOut);
        btn.DOScale(new Vector3(0.2f, 0.25f, 0.25f), UIParameters.durationOut).SetEase(UIParameters.easeFastOut);
    }

    void PhaseOneIn()
    {
        cvg.DOFade(1, UIParameters.durationIn / 2).SetEase(UIParameters.easeUIPhase1);
		if (isBig) {
			btn.DOScale (new Vector3 (0.9f, 0.95f, 0.95f), UIParameters.durationIn / 4).SetEase (UIParameters.easeUIPhase2).OnComplete (PhaseTwoIn);        
		} else {
			btn.DOScale (new Vector3 (0.75f, 0.8f, 0.8f), UIParameters.durationIn / 4).SetEase (UIParameters.easeUIPhase2).OnComplete (PhaseTwoIn);        
		} 
    }

    void PhaseTwoIn()
    {
        // Kills only the tweens on the RectTransform, so the CanvasGroup fade from phase one keeps
        // running.
        btn.DOKill();
        btn.DOScale(1, UIParameters.durationIn / 2).SetEase(UIParameters.easeUIPhase2);
    }

}
