/*
 * Drives the registration screen: it tracks which PIN inputs are complete, swaps the confirm
 * buttons, sends the three PINs to LegoAPI and animates the success or failure result.
 * RegistrationInput reports each field's validity through SetRegistrationProgress, which refreshes
 * the button state. FinishRegistering starts the outro, a dot animation and the request; its
 * callback leads to OnSuccesfulRegister or OnUnsuccessfulRegister, which slide the layout away and
 * show the result card. BackFromUnsuccessfulRegister slides the layout back for another try, and
 * ResetScreen returns the inputs and buttons to their starting state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RegistrationController : MonoBehaviour {

    public bool inputDisabled;

    [Header("Progress buttons")]
    public RectTransform notCompleteButtonParent;
    public RectTransform completeButtonParent;
    public Text notCompleteText;

    /// <summary>
    /// Filled in Awake from the ticket object's height and used as the full height when the ticket
    /// bar is shown.
    /// </summary>
    private float defaultContentHeight = -1f;
    
    [Header("Mode settings")]
    public VerticalLayoutGroup layoutGroup;
    public float layoutSpacingNormal;
    public float layoutSpacingTicket = 50f;
    public RectTransform layoutTicketObject;
    public RectTransform layoutTicketButton;
    public bool skipSuccessPhase;

    [Header("Other objects")]
    public GameObject success;
    public GameObject successImage;
    public GameObject failureImage;
    public GameObject failureButton;
    public Text successText;

	public GameObject accessMemoriesBar;
	public Text accessMemoriesButtonText;

    /// <summary>
    /// One entry per RegistrationTypes value, each true once that input holds a valid PIN.
    /// </summary>
    private Dictionary<RegistrationTypes, bool> registrationProgress =
        new Dictionary<RegistrationTypes, bool>();

    /// <summary>
    /// Layout position captured in Awake; ResetScreen(true) moves the layout back here.
    /// </summary>
    private Vector3 layoutStartPosition;

	/// <summary>
	/// Static, so it outlives this component and is shared by every instance; it is set once any
	/// stored profile exists or a registration succeeds.
	/// </summary>
	public static bool isRegistered = false;

    [Header("Actions")]
    public UnityEvent onRegisterComplete;

    [Header("Context menu input")]
    public List<InputField> inputFieldObjects = new List<InputField>();

    [Header("Colors")]
    public Color colorComplete = Color.white;
    public Color colorIncomplete = Color.white;

    private void Awake()
    {
        TouchScreenKeyboard.hideInput = true;
        // Seeds every enum value as incomplete, so indexing in SetRegistrationProgress and
        // counting in UpdateConfirmButton see all types.
        foreach (var v in (RegistrationTypes[])System.Enum.GetValues(typeof(RegistrationTypes)))
        {
            registrationProgress.Add(v, false);
        }
        defaultContentHeight = layoutTicketObject.sizeDelta.y;
        layoutStartPosition = layoutGroup.transform.localPosition;
        UpdateConfirmButton();

        if (LegoProfileManager.Instance.profiles.Count > 0) {
            isRegistered = true;
        }

        if (isRegistered)
        {
            successText.color = Color.black;
        }
        else
        {
            successText.color = Color.white;
        }
    }

    private void Start()
    {
        AnimateTicketBar(false, true);
    }

    private void OnEnable()
    {
        ResetScreen();
    }

    public void SetRegistrationProgress(RegistrationTypes type, bool progress)
    {
        registrationProgress[type] = progress;
        UpdateConfirmButton();
    }

    private void UpdateConfirmButton()
    {
        // The text changes with the count of valid inputs: 0, 1, or 2 and more.
        var activeCount = (from kv in registrationProgress where kv.Value select kv).
            Count();
        if (activeCount == 0)
        {
            notCompleteText.text = Localization.Instance.GetString("registration.Visited.Register2.ButtonStates.NotReadyText");
        }
        else if (activeCount == 1)
        {
            notCompleteText.text = Localization.Instance.GetString("registration.Visited.Register2.ButtonStates.StillNotReadyText");
        }
        else
        {
            notCompleteText.text = Localization.Instance.GetString("registration.Visited.Register2.ButtonStates.RegisterText");
        }
        // Two valid inputs switch to the complete button. Each swap runs only when the target
        // button is hidden at scale zero, so repeated calls do not restart the animation.
        if (activeCount < 2)
        {
            if (notCompleteButtonParent.localScale == Vector3.zero)
            {
                UIUtilities.AnimateScale(this, notCompleteButtonParent, Vector3.zero, Vector3.one, 0.75f, null);
                UIUtilities.AnimateScale(this, completeButtonParent, Vector3.one, Vector3.zero, 0.75f, null);
            }
        }
        else
        {
            if (completeButtonParent.localScale == Vector3.zero)
            {
                UIUtilities.AnimateScale(this, completeButtonParent, Vector3.zero, Vector3.one, 0.75f, null);
                UIUtilities.AnimateScale(this, notCompleteButtonParent, Vector3.one, Vector3.zero, 0.75f, null);
            }
        }
    }

    public void FinishRegistering()
    {
		layoutGroup.GetComponent<Animator>().SetBool("outro", true);
		layoutGroup.GetComponent<Animator>().SetBool("outroTicket", true);
		// After 0.35 s the label changes to the "accessing" text and a coroutine starts adding
		// dots; it is started by name so the slide-out code can stop it with StopCoroutine by
		// name.
		UIUtilities.AnimateScale (this, layoutTicketButton, layoutTicketButton.localScale, Vector3.zero, 0.5f, null);

        UnityUtilities.ExecuteAfterDelay(this, 0.35f, () => 
		{
			// The leading spaces depend on the selected language: one for Danish, six for any
			// other.
			if (Assets.Scripts.Localization.Localization.Instance.selectedLanguage.englishName == "Danish") {
            	accessMemoriesButtonText.text = " " + Assets.Scripts.Localization.Localization.Instance.GetString("registration.Visited.Register2.Accessing");
			} else {
				accessMemoriesButtonText.text = "      " + Assets.Scripts.Localization.Localization.Instance.GetString("registration.Visited.Register2.Accessing");
			}
            StartCoroutine("ButtonTextAnimate", accessMemoriesButtonText);
		});

        Tracking.TimedActionStart(Tracking.TimedActionType.LatencyRegistration);
        // A reply counts as a success only when a profile comes back and no stored profile has the
        // same three PINs. The pins are passed in the order of fields 2, 0 and 1, so the list
        // order set by FindTextFields decides which field feeds which argument.
        LegoAPI.Instance.SendProfileMessage((rProfile) => {
			if (rProfile != null && LegoProfileManager.Instance.GetProfile(rProfile.pinOrder, rProfile.pinVisitor, rProfile.pinBrick) == null) {

                Tracking.TimedActionStop(Tracking.TimedActionType.LatencyRegistration);
                OnSuccesfulRegister(rProfile);
				layoutGroup.GetComponent<Animator>().SetBool("outro", false);
				layoutGroup.GetComponent<Animator>().SetBool("outroTicket", false);
			}
			else {
                Tracking.TimedActionStop(Tracking.TimedActionType.LatencyRegistration);
                OnUnsuccessfulRegister();
				layoutGroup.GetComponent<Animator>().SetBool("outro", false);
				layoutGroup.GetComponent<Animator>().SetBool("outroTicket", false);
			}
		}, inputFieldObjects[2].text, inputFieldObjects[0].text, inputFieldObjects[1].text);
   
    }

    /// <summary>
    /// Stores the profile and refreshes the user list at once; the screen animation starts 2 s
    /// later.
    /// </summary>
    private void OnSuccesfulRegister(LegoProfile profile)
    {
		isRegistered = true;
		LegoProfileManager.Instance.RegisterProfile(profile);
		UserScreenController.Instance.UpdateUsers();
		UnityUtilities.ExecuteAfterDelay (this, 2f, () => {
			Coroutine uiMoveRoutine;
			// This local copy shadows the field, so the slide starts from wherever the layout is
			// now.
			Vector3 layoutStartPosition = layoutGroup.transform.localPosition;
			float uiMoveAnimationTime = 0.35f;
			// The layout slides 1200 units left in 0.35 s, or 2400 units in 0.7 s when the success
			// card is skipped.
			float slideDistance = -1200f;
			if (skipSuccessPhase)
			{
				uiMoveAnimationTime = 0.7f;
				slideDistance = -2400f;
			}
			// Animate "register confirmation screen" UI elements sliding to the left 
			uiMoveRoutine = UnityUtilities.StartTimedRoutine(this, uiMoveAnimationTime, (progress) => {
				float xOffset = UnityUtilities.CurveS.Evaluate(progress);

				layoutGroup.transform.localPosition = layoutStartPosition + new Vector3(slideDistance * xOffset, 0f, 0f);

				// At the end of the slide the dot animation is stopped and the label is centred
				// again.
				if (progress == 1f) {
					StopCoroutine("ButtonTextAnimate");
					accessMemoriesButtonText.alignment = TextAnchor.UpperCenter;
					uiMoveRoutine = null;
				}

			});

			// Execute after delay
			UnityUtilities.ExecuteAfterDelay (this, 0.5f, () => {
				if (!skipSuccessPhase)
				{
					// Animate success card and text appearing
					layoutGroup.GetComponent<Animator>().SetTrigger("reset");
					UnityUtilities.ExecuteAfterDelay(this, 0.25f, () => HomeScreenController.Instance.GetComponentInChildren<SFXController>().PlaySFX(SFXController.SFX.Sparkle, SFXController.SpecialClip.CAGreen));
					success.SetActive (true);
					successText.text = Localization.Instance.GetString("registration.confirmation.success");

					// Trigger callback
					UnityUtilities.ExecuteAfterDelay(this, 1.7f, () => 
					{
						onRegisterComplete.Invoke();
						success.SetActive(false);
					});
				}
				else
				{
					// Trigger callback right away, skip success stage
					onRegisterComplete.Invoke();
				}
			});
		});
	}

	/// <summary>
	/// Uses the same slide as a success, then hides the layout and shows the card in its failure
	/// form with the retry button.
	/// </summary>
	private void OnUnsuccessfulRegister()
	{

		UnityUtilities.ExecuteAfterDelay (this, 2f, () => {

			Coroutine uiMoveRoutine;
			Vector3 layoutStartPosition = layoutGroup.transform.localPosition;

			float uiMoveAnimationTime = 0.35f;
			float slideDistance = -1200f;
			if (skipSuccessPhase)
			{
				uiMoveAnimationTime = 0.7f;
				slideDistance = -2400f;
			}
			// Animate "register confirmation screen" UI elements sliding to the left 
			uiMoveRoutine = UnityUtilities.StartTimedRoutine(this, uiMoveAnimationTime, (progress) => {
				float xOffset = UnityUtilities.CurveS.Evaluate(progress);

				layoutGroup.transform.localPosition = layoutStartPosition + new Vector3(slideDistance * xOffset, 0f, 0f);

				if (progress == 1f) {
					StopCoroutine("ButtonTextAnimate");
					accessMemoriesButtonText.alignment = TextAnchor.UpperCenter;
					uiMoveRoutine = null;

					layoutGroup.gameObject.SetActive(false);
				}
			});

			// Execute after delay
			UnityUtilities.ExecuteAfterDelay (this, 0.5f, () => {
                layoutGroup.GetComponent<Animator>().SetTrigger("reset");

				// Uses a fixed English label, not a localized string.
				accessMemoriesButtonText.text = "Access Memories";
                UnityUtilities.ExecuteAfterDelay(this, 0.25f, () => HomeScreenController.Instance.GetComponentInChildren<SFXController>().PlaySFX(SFXController.SFX.Sparkle, SFXController.SpecialClip.CAGreen));
                success.SetActive (true);
				successText.text = Localization.Instance.GetString("registration.confirmation.wrong");

				failureButton.SetActive(true);
				failureImage.SetActive(true);
				successImage.SetActive(false);
			});
		});
	
	}

    /// <summary>
    /// ResetScreen(false) clears the inputs but keeps the layout off-screen, so the slide below can
    /// bring it back.
    /// </summary>
    public void BackFromUnsuccessfulRegister() {
        success.GetComponent<Animator>().SetTrigger("return");
        layoutGroup.gameObject.SetActive(true);
        ResetScreen(false);

        UnityUtilities.ExecuteAfterDelay(this, 0.4f, () =>
        {
            Coroutine uiMoveRoutine;
            Vector3 layoutStartPosition = layoutGroup.transform.localPosition;
            float uiMoveAnimationTime = 0.35f;
            float slideDistance = -1200f;
            if (skipSuccessPhase) {
                uiMoveAnimationTime = 0.7f;
                slideDistance = -2400f;
            }
            uiMoveRoutine = UnityUtilities.StartTimedRoutine(this, uiMoveAnimationTime, (progress) => {
                float xOffset = UnityUtilities.CurveS.Evaluate(progress);

                // Subtracting the offset moves the layout right by the same distance the failure
                // slide moved it left.
                layoutGroup.transform.localPosition = layoutStartPosition - new Vector3(slideDistance * xOffset, 0f, 0f);

                if (progress == 1f) {
                    // The card is put back in its success form for the next attempt, and then
                    // hidden.
                    successText.text = "Success";
                    successImage.SetActive(true);
                    failureImage.SetActive(false);
                    success.SetActive(false);
                    uiMoveRoutine = null;
                }
            });

        });
    }

    /// <summary>
    /// Adds one dot every 0.4 s; on the fourth tick, Trim removes dots from both ends, and the
    /// cycle begins again. For example "Accessing" becomes "Accessing.", "Accessing..",
    /// "Accessing..." and then "Accessing". It loops until stopped by name. Left alignment keeps
    /// the words from shifting as dots are added.
    /// </summary>
    IEnumerator ButtonTextAnimate(Text textObj)
    {
        int step = 0;
        textObj.alignment = TextAnchor.UpperLeft;
        while (true)
        {
            if (step >= 3)
            {
                textObj.text = textObj.text.Trim('.');
                step = 0;
            }
            else
            {
                textObj.text += ".";
                step++;
            }
            yield return new WaitForSeconds(0.4f);
        }
    }

    public void ResetScreen()
    {
        ResetScreen(true);
    }

    /// <summary>
    /// Resets every RegistrationInputFormatter below this object, including inactive ones. It also
    /// shows the incomplete button at once and hides the complete one, without animation.
    /// </summary>
    public void ResetScreen(bool resetPos)
    {
        success.SetActive(false);

        completeButtonParent.localScale = Vector3.zero;
        notCompleteButtonParent.localScale = Vector3.one;

        // Passing true to GetComponentsInChildren includes inactive children, so hidden input
        // fields are reset too.
        foreach (var rif in GetComponentsInChildren<RegistrationInputFormatter>(true))
        {
            rif.Reset();
        }

        if (resetPos)
        {
            layoutGroup.GetComponent<RectTransform>().localPosition = layoutStartPosition;
        }

		accessMemoriesButtonText.text = Localization.Instance.GetString ("registration.Visited.Register2.ButtonStates.RegisterText");
    }

    [ContextMenu("Set layout - Normal")]
    public void SetToDefaultMode()
    {
    }

    [ContextMenu("Set layout - Ticket")]
    public void SetToTicketMode()
    {
		layoutGroup.GetComponent<Animator>().SetTrigger("ticketFoldOut");
    }

    /// <summary>
    /// Shows or hides the ticket bar by moving the height between 0 and defaultContentHeight, the
    /// y-scale between 0 and 1, and the layout spacing between the normal and ticket values. With
    /// instant, the end values are set at once. Otherwise a 0.5 s bouncy curve drives unclamped
    /// lerps that may overshoot, and the object is deactivated when a hide finishes.
    /// </summary>
    private void AnimateTicketBar(bool showTicket, bool instant)
    {
        var startScale = showTicket ? new Vector3(1f, 0f, 0f) : Vector3.one;
        var endScale = showTicket ? Vector3.one : new Vector3(1f, 0f, 0f);

        var startHeight = showTicket ? 0f : defaultContentHeight;
        var endHeight = showTicket ? defaultContentHeight : 0f;

        var startSpacing = showTicket ? layoutSpacingNormal : layoutSpacingTicket;
        var endSpacing = showTicket ? layoutSpacingTicket : layoutSpacingNormal; 

        var width = layoutTicketObject.sizeDelta.x;

        if (showTicket)
        {
            layoutTicketObject.gameObject.SetActive(true);
            layoutTicketObject.GetComponentInChildren<RegistrationInputFormatter>().Reset();
        }
        if (instant)
        {
            layoutTicketObject.sizeDelta = new Vector2(width,endHeight);
            layoutTicketObject.localScale = endScale;
            layoutGroup.spacing = endSpacing;
            if (!showTicket)
            {
                layoutTicketObject.gameObject.SetActive(false);
            }
        } else
        {
            UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) => 
			{
				progress = UnityUtilities.CurveBouncy.Evaluate(progress);
                layoutTicketObject.sizeDelta = new Vector2(width, Mathf.LerpUnclamped(startHeight, endHeight, progress));
                layoutTicketObject.localScale = Vector3.LerpUnclamped(startScale, endScale, progress);
                layoutGroup.spacing = Mathf.LerpUnclamped(startSpacing, endSpacing, progress);
                if (progress == 1f && !showTicket)
                {
                    layoutTicketObject.gameObject.SetActive(false);
                }
            });
        }
    }

    public void StopRoutine()
    {
        if(LegoAPI.CurrentRoutine != null)
        {
            // The routine is stopped on the LegoAPI instance, which ran it, and the shared
            // reference is cleared.
            LegoAPI.Instance.StopCoroutine(LegoAPI.CurrentRoutine);
            LegoAPI.CurrentRoutine = null;
        }
    }

    [ContextMenu("Find text fields")]
    private void FindTextFields()
    {
        // Fills the list in hierarchy order, which fixes which field FinishRegistering reads for
        // each PIN.
        inputFieldObjects = new List<InputField>(GetComponentsInChildren<InputField>());
    }
}
