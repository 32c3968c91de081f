/*
 * Controls the personal screen's top bar for registration, the user list and memories, exposed as
 * a static Instance set in Awake. OpenMenu and OpenMenuSlow branch on
 * RegistrationController.isRegistered. Registered users get the bar opened on the user list, while
 * others are sent to the instructions slide. OpenMenu also swaps the top bar icons after 0.25
 * seconds and hides the house and characters after 0.75 seconds; CloseMenu reverses these. isOpen
 * decides which of the two ToggleMenu calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersonalScreenController : MonoBehaviour
{
    public static PersonalScreenController Instance;

    [Header("General Objects")]
    public TopBarAnimator barAnimator;
    public RectTransform closeButton;
    public GameObject memoriesScreen;

	[Header("Back buttons")]
	public Button[] backButtons;

    [Header("In Bar Slide Objects")]
    public SlidableUI inBarSlidableObject;
    public SlidableUIElement inBarSlidableRegisterDummy;
    public SlidableUIElement inBarSlidableRegister;
    public SlidableUIElement inBarSlidableUsers;
    public SlidableUIElement inBarSlidableMemories;

    [Header("Open Slide Objects")]
    public SlidableUI openSlidableObject;
    public SlidableUIElement openSlideableGeneral;
    public GameObject accessMemories;

    [Header("Start screens")]
    public SlidableUI instructionsSlidable;
    public SlidableUIElement instructionsSlidableStart;
    public SlidableUI instructionsTextSlidable;
    public SlidableUIElement instructionsTextSlidableStart;

    [Header("Topbar")]
    public Image icon;
    public GameObject topBarMenu;
    public GameObject topBarHouse;

    [Header("Users")]
    public GameObject userList;
    public GameObject addUserButton;
    public Transform addUserButtonPosition;
    public GameObject addUserInstruction;

    /// <summary>
    /// Set by both open paths and GoToMenuWithNewUser, cleared by CloseMenu; ToggleMenu chooses on
    /// it.
    /// </summary>
    bool isOpen = false;

    void Awake()
    {
        Instance = this;

        // The bar and open slide start hidden until ActivateBar turns them on.
        barAnimator.gameObject.SetActive(false);
        openSlidableObject.gameObject.SetActive(false);
    }

    public void ActivateBar()
    {
        barAnimator.gameObject.SetActive(true);
        openSlidableObject.gameObject.SetActive(true);
    }

    public void LockInput(float duration)
    {
        GameInitializer.Instance.LockInput(duration);
    }

    public void ToggleMenu()
    {
        if (isOpen)
        {
            CloseMenu();
        }
        else
        {
            OpenMenu();
        }
    }

    public void OpenMenu()
    {
        isOpen = true;

        closeButton.gameObject.SetActive(true);
        // Resets the memories access dots each time the menu opens.
        accessMemories.GetComponent<CompletionDots>().Reset();

        if (RegistrationController.isRegistered)
        {
            Tracking.NavigationState("SC_PersonalScreen:Memories");

            barAnimator.Open();
            // SnapTo jumps straight to the user list, where OpenMenuSlow uses SlideTo to animate
            // there.
            inBarSlidableObject.SnapTo(inBarSlidableUsers);
            HomeScreenController.Instance.ExitRegistration();
            instructionsSlidable.gameObject.SetActive(false);
        }
        else
        {
            Tracking.NavigationState("SC_PersonalScreen:Registration");
            GoToInstructions();
        }

        // The icon swap lags the open by a quarter second; the house hide waits 0.75 seconds and
        // then snaps the home slide back to its home element.
        UnityUtilities.ExecuteAfterDelay(this, 0.25f, delegate
        {
            topBarMenu.SetActive(true);
            topBarHouse.SetActive(false);
        });

        UnityUtilities.ExecuteAfterDelay(this, 0.75f, delegate
        {
            HomeScreenController.Instance.houseObject.SetActive(false);
            HomeScreenController.Instance.charactersObject.SetActive(false);
            HomeScreenController.Instance.slideObject.SnapTo(HomeScreenController.Instance.homeSlideObject);
        });
    }

    /// <summary>
    /// Same as OpenMenu but slides rather than snaps, leaves the instructions slide active, and
    /// makes none of the delayed top bar or house changes.
    /// </summary>
    public void OpenMenuSlow()
    {
        isOpen = true;

        closeButton.gameObject.SetActive(true);
        accessMemories.GetComponent<CompletionDots>().Reset();

        if (RegistrationController.isRegistered)
        {
            Tracking.NavigationState("SC_PersonalScreen:Memories");

            barAnimator.Open();
            inBarSlidableObject.SlideTo(inBarSlidableUsers);
            HomeScreenController.Instance.ExitRegistration();
        }
        else
        {
            Tracking.NavigationState("SC_PersonalScreen:Registration");
            GoToInstructions();
        }
    }

    public void CloseMenu()
    {
        isOpen = false;

        // House and characters reappear at once, while the icon swap back waits 0.25 seconds.
        UnityUtilities.ExecuteAfterDelay(this, 0.25f, delegate
        {
            topBarMenu.SetActive(false);
            topBarHouse.SetActive(true);
        });

        closeButton.gameObject.SetActive(false);

        HomeScreenController.Instance.houseObject.SetActive(true);
        HomeScreenController.Instance.charactersObject.SetActive(true);

        barAnimator.Close();
        CloseInstructions();
        HomeScreenController.Instance.MoveToRooms();
    }

    void GoToInstructions()
    {
        HomeScreenController.Instance.MoveToRegistration();

        // The same element is slid to in both directions; inverted is false here and true in
        // CloseInstructions.
        openSlideableGeneral.inverted = false;
        openSlidableObject.SlideTo(openSlideableGeneral);

        // Instruction slides snap to their first elements so each visit starts from the beginning.
        instructionsSlidable.SnapTo(instructionsSlidableStart);
        instructionsTextSlidable.SnapTo(instructionsTextSlidableStart);
    }

    void CloseInstructions()
    {
        openSlideableGeneral.inverted = true;
        openSlidableObject.SlideTo(openSlideableGeneral);
    }

    public void GoToRegister()
    {
        inBarSlidableObject.SlideTo(inBarSlidableRegister);
    }

    public void GoToUsers()
    {
        inBarSlidableObject.SlideTo(inBarSlidableUsers);
    }

    public void GoToUsersDelayed(float delay)
    {
        UnityUtilities.ExecuteAfterDelay(this, delay, delegate
        {
            GoToUsers();
        });
    }

    public void GoToMemories()
    {
        inBarSlidableObject.SlideTo(inBarSlidableMemories);
    }

    public void SetCloseButtonActive(bool active)
    {
        Vector3 sourceScale = closeButton.localScale;
        Vector3 goalScale = active ? Vector3.one : Vector3.zero;
    }

    public void GoToMenuWithNewUser()
    {
        // Opens straight to the user list and marks the menu open, without OpenMenu's close button
        // or icon changes.
        Tracking.NavigationState("SC_PersonalScreen:Memories");

        isOpen = true;
        barAnimator.Open();
        GoToUsers();
    }

    public void GoToMenuWithFirstUser()
    {
        // Pans the home background and opens the bar but leaves isOpen unchanged.
        HomeScreenController.Instance.PanBackgroundAfterRegistration();
        barAnimator.Open();
    }

}
