// SC_PersonalScreen: the personal menu over the home screen. The top bar (TopBarAnimator) holds the
// in-bar slide with the users list, the add-a-visitor registration and the memories screen; the
// open slide holds the instructions and the first visitor's registration. Both stay off until the
// home screen calls PersonalScreenController.ActivateBar. FullscreenMemory waits inactive.
// Panels of a SlidableUI lie at multiples of 1920 x / 1080 y from it, so the ones not shown are off
// the screen. Art is blank placeholders; buttons carry the calls a scene's inspector would.
using Assets.Scripts.Localization;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

/// <summary>
/// Build creates the personal screen and stores each part in PersonalScreenController. Btn wires a
/// button's first call, and Call appends more, so one click runs several calls in the order they
/// are added.
/// </summary>
public static class PersonalScene
{
    /// <summary>
    /// Panel positions are whole multiples of this 1920 × 1080 size.
    /// </summary>
    const float W = 1920f;
    const float H = 1080f;

    public static void Build()
    {
        // CaptureAndSave gets its own object at the scene root, outside the canvas.
        new GameObject("CaptureAndSave").AddComponent<CaptureAndSave>();

        GameObject canvas = Make.Canvas("PersonalCanvas");
        // The controller sits on the canvas itself.
        PersonalScreenController psc = canvas.AddComponent<PersonalScreenController>();

        // ---- the open slide: instructions, then the first visitor's codes ----
        SlidableUI open = Slidable("OpenSlidable", canvas.transform);
        // The general element lies one screen below the open slide's origin.
        SlidableUIElement general = Element("OpenGeneral", open, 0f, -H);
        // Two slides run side by side: one holds the instruction texts, the other the panels. Each
        // has a start element at 0 and a register element at W, so both can move to their register
        // element together.
        SlidableUI instructionsText = Slidable("InstructionsTextSlidable", general.transform);
        SlidableUIElement textStart = Element("InstructionsTextStart", instructionsText, 0f, 0f);
        Label("InstructionsText", textStart.transform, "registration.instructions", 0f, 420f);
        SlidableUIElement textRegister = Element("InstructionsTextRegister", instructionsText, W, 0f);
        Label("RegisterInstructionsText", textRegister.transform, "registration.enter_codes", 0f, 420f);
        SlidableUI instructions = Slidable("InstructionsSlidable", general.transform);
        SlidableUIElement instructionsStart = Element("InstructionsStart", instructions, 0f, 0f);
        SlidableUIElement instructionsRegister = Element("InstructionsRegister", instructions, W, 0f);

        // AccessMemories is a 600 × 80 strip near the bottom of the general element. Its
        // CompletionDots gets the title text and four dots.
        GameObject access = Make.UI("AccessMemories", general.transform, 0f, -440f, 600f, 80f);
        CompletionDots dots = access.AddComponent<CompletionDots>();
        dots.title = Label("AccessMemoriesTitle", access.transform, "registration.access_title").GetComponent<Text>();
        dots.dots = new GameObject[4];
        // The dots sit 100 apart at x = -150, -50, 50 and 150. Each is 40 × 40 and has an
        // Animator.
        for (int i = 0; i < 4; i++)
        {
            dots.dots[i] = Make.Image("AccessMemoriesDot" + i, access.transform, -150f + i * 100f, 0f, 40f, 40f).gameObject;
            dots.dots[i].AddComponent<Animator>();
        }

        // One click of the start button does three things in order: the panel slide moves to the
        // register panel, the text slide moves to the register text, and the dots step forward.
        Button startButton = Btn("InstructionsStartButton", instructionsStart.transform, 0f, -250f, instructions, "SlideTo", instructionsRegister);
        Call(startButton, instructionsText, "SlideTo", textRegister);
        Call(startButton, dots, "Forward");

        // ---- the top bar and its in-bar slide ----
        GameObject bar = Make.UI("TopBar", canvas.transform, 0f, 0f, W, 200f);
        // The top bar is full width and 200 high.
        TopBarAnimator barAnimator = bar.AddComponent<TopBarAnimator>();
        // The icon and the two buttons sit at y = 440, near the top edge of a 1080-high screen.
        Image barIcon = Make.Image("TopBarIcon", bar.transform, 0f, 440f, 120f, 120f);
        Button menuButton = Btn("PersonalMenuButton", bar.transform, 860f, 440f, psc, "ToggleMenu");
        // The menu button has two icons: the menu icon starts inactive and the house icon starts
        // active.
        GameObject menuIcon = Make.Image("TopBarMenuIcon", menuButton.transform).gameObject.Inactive();
        GameObject houseIcon = Make.Image("TopBarHouseIcon", menuButton.transform).gameObject;
        // The close button sits at the top left and starts inactive.
        Button closeButton = Btn("PersonalCloseButton", bar.transform, -860f, 440f, psc, "CloseMenu");
        closeButton.gameObject.SetActive(false);

        SlidableUI inBar = Slidable("InBarSlidable", bar.transform);
        // In-bar elements lie along x: the register dummy at 0, users at W, register at 2W,
        // memories at 3W and delete-success at 4W.
        SlidableUIElement registerDummy = Element("InBarRegisterDummy", inBar, 0f, 0f);
        Make.Image("RegisterDummyImage", registerDummy.transform, 0f, 0f, 800f, 600f);
        SlidableUIElement usersElement = Element("InBarUsers", inBar, W, 0f);
        SlidableUIElement registerElement = Element("InBarRegister", inBar, 2f * W, 0f);
        SlidableUIElement memoriesElement = Element("InBarMemories", inBar, 3f * W, 0f);

        // ---- users ----
        UserScreenController users = usersElement.gameObject.AddComponent<UserScreenController>();
        // Visitor rows go into UserList, which is also the users controller's userParent. Its
        // VerticalLayoutGroup stacks them under the header.
        GameObject scroll = Make.UI("UserScroll", usersElement.transform, 0f, 0f, 800f, 600f);
        GameObject userList = Make.UI("UserList", scroll.transform, 0f, 0f, 800f, 600f);
        userList.AddComponent<VerticalLayoutGroup>();
        Label("Header", userList.transform, "personal.users_header", 0f, 260f);
        users.userParent = userList.transform;

        // The date row is built at the root with an empty text and becomes the users controller's
        // date prefab.
        GameObject dateRow = Make.UI("DateRow", null, 0f, 0f, 800f, 60f);
        Make.Text("DateText", dateRow.transform, "");
        users.datePrefab = Make.Prefab(dateRow);

        // A 10 × 10 marker at the same spot as AddUserButton, given to the controller as
        // addUserButtonPosition.
        Transform addUserPosition = Make.UI("AddUserButtonPosition", usersElement.transform, 0f, -380f, 10f, 10f).transform;

        // After a visitor is removed, a panel says so; its back button returns to the list.
        SlidableUIElement deleteSuccess = Element("InBarDeleteSuccess", inBar, 4f * W, 0f);
        Label("DeleteSuccessText", deleteSuccess.transform, "personal.user_removed", 0f, 60f);
        // The button is made with no target or method. Its only call, to GoToUsersDelayed with
        // 0.25, is added once the DeleteSuccessBackButton component is on it.
        DeleteSuccessBackButton deleteBack = Btn("DeleteSuccessBackButton", deleteSuccess.transform, 0f, -100f, null, null).gameObject.AddComponent<DeleteSuccessBackButton>();
        // m_SuccessMenu is set to the delete-success panel itself.
        deleteBack.m_SuccessMenu = deleteSuccess.gameObject;
        Call(deleteBack.GetComponent<Button>(), deleteBack, "GoToUsersDelayed", 0.25f);

        // ---- adding a visitor from the bar ----
        RegistrationController newRegistration = Registration("New", registerElement.transform);
        // A visitor added from the bar completes with GoToMenuWithNewUser.
        newRegistration.onRegisterComplete.AddPersistentListener(psc, "GoToMenuWithNewUser");
        Button registerBack = Btn("RegisterBackButton", registerElement.transform, -860f, 380f, psc, "GoToUsers");
        // Add user first calls GoToRegister, then clears the bar's registration with ResetScreen.
        Button addUser = Btn("AddUserButton", usersElement.transform, 0f, -380f, psc, "GoToRegister");
        Call(addUser, newRegistration, "ResetScreen");
        // The instruction sits 80 below the add-user button.
        GameObject addUserInstruction = Label("AddUserInstruction", usersElement.transform, "personal.add_user", 0f, -460f);

        // ---- the first visitor, from the instructions ----
        RegistrationController firstRegistration = Registration("First", instructionsRegister.transform);
        // For the first visitor, GoToMenuWithFirstUser runs first, then GoToUsersDelayed with 0.5.
        firstRegistration.onRegisterComplete.AddPersistentListener(psc, "GoToMenuWithFirstUser");
        firstRegistration.onRegisterComplete.AddPersistentListener(psc, "GoToUsersDelayed", 0.5f);

        // ---- memories ----
        memoriesElement.gameObject.AddComponent<MemoriesScreenController>();
        // MemoriesScreenController sits on the in-bar element. NewMemoriesScreenController sits on
        // the full-screen MemoriesScreen inside it and holds every phase below.
        GameObject memories = Make.UI("MemoriesScreen", memoriesElement.transform, 0f, 0f, W, H);
        NewMemoriesScreenController nmsc = memories.AddComponent<NewMemoriesScreenController>();
        nmsc.headerText = Make.Text("MemoriesHeader", memories.transform, "", 0f, 400f);
        Button memoriesBack = Btn("MemoriesBackButton", memories.transform, -860f, 380f, psc, "GoToUsers");
        // Remove runs RemoveCurrentUser, then UpdateUsers so the list is rebuilt after the
        // removal, then slides the bar to the delete-success panel.
        Button removeUser = Btn("RemoveUserButton", memories.transform, 760f, -440f, nmsc, "RemoveCurrentUser");
        Call(removeUser, users, "UpdateUsers");
        Call(removeUser, inBar, "SlideTo", deleteSuccess);

        // Every phase panel is 1200 × 700, centred on the same spot and built inactive.
        nmsc.phase1Parent = Phase("MemoriesPhase1", memories.transform, "memoriesnew.fetching");
        nmsc.phase1FailParent = Phase("MemoriesPhase1Fail", memories.transform, "memoriesnew.fetch_failed");
        // Retry restarts at phase 1.
        Btn("RetryButton", nmsc.phase1FailParent.transform, 0f, -200f, nmsc, "GoToPhase1");
        // Phases without a key get their text from a separate LocalizationLabel, which the
        // controller receives.
        nmsc.phase1LowSpec = Phase("MemoriesPhase1LowSpec", memories.transform, null);
        nmsc.lowSpecDownloadText = Label("LowSpecDownloadText", nmsc.phase1LowSpec.transform, "memoriesnew.low_spec_download").GetComponent<LocalizationLabel>();
        // The low-spec download and the phase 2 start button both go to GoToPhase3.
        Btn("LowSpecDownloadButton", nmsc.phase1LowSpec.transform, 0f, -200f, nmsc, "GoToPhase3");
        nmsc.phase2Parent = Phase("MemoriesPhase2", memories.transform, null);
        nmsc.imagesToDownloadText = Label("ImagesToDownloadText", nmsc.phase2Parent.transform, "memoriesnew.images_to_download").GetComponent<LocalizationLabel>();
        Btn("StartDownloadButton", nmsc.phase2Parent.transform, 0f, -200f, nmsc, "GoToPhase3");
        nmsc.phase2NoMemoriesParent = Phase("MemoriesPhase2NoMemories", memories.transform, "memoriesnew.no_memories");
        nmsc.phase2AllDownloadedParent = Phase("MemoriesPhase2AllDownloaded", memories.transform, "memoriesnew.all_downloaded");
        // Download again runs RestartDownload with true, then GoToPhase1.
        Button again = Btn("DownloadAgainButton", nmsc.phase2AllDownloadedParent.transform, 0f, -200f, nmsc, "RestartDownload", true);
        Call(again, nmsc, "GoToPhase1");
        nmsc.phase2NoPermission = Phase("MemoriesPhase2NoPermission", memories.transform, "memoriesnew.no_permission");

        nmsc.phase3Parent = Phase("MemoriesPhase3", memories.transform, null);
        nmsc.downloadingText = Label("DownloadingText", nmsc.phase3Parent.transform, "memoriesnew.downloading", 0f, 100f).GetComponent<LocalizationLabel>();
        // The progress bar is an 800 × 30 background with a bar of the same size inside it. Only
        // the bar's RectTransform goes to the controller.
        GameObject progressBack = Make.Image("DownloadProgress", nmsc.phase3Parent.transform, 0f, 0f, 800f, 30f).gameObject;
        nmsc.downloadProgressBar = Make.Image("DownloadProgressBar", progressBack.transform, 0f, 0f, 800f, 30f).rectTransform;
        nmsc.placeholderImage = Make.Image("DownloadThumbnail", nmsc.phase3Parent.transform, 0f, 250f, 200f, 200f);
        // Pause sits left and cancel right, 150 either side of centre. The pause button's
        // LocalizationLabel is kept so its text can change.
        Button pause = Btn("PauseDownloadButton", nmsc.phase3Parent.transform, -150f, -200f, nmsc, "ToggleDownload");
        nmsc.downloadButtonText = Label("PauseDownloadText", pause.transform, "memoriesnew.pause_download_button").GetComponent<LocalizationLabel>();
        // Cancel runs StopDownload with true, then returns to the users list.
        Button cancel = Btn("CancelDownloadButton", nmsc.phase3Parent.transform, 150f, -200f, nmsc, "StopDownload", true);
        Call(cancel, psc, "GoToUsers");

        nmsc.phase4Parent = Phase("MemoriesPhase4", memories.transform, "memoriesnew.done");
        // The done panel gives a choice of OpenImagesApp or done.
        Btn("OpenGalleryButton", nmsc.phase4Parent.transform, -150f, -200f, nmsc, "OpenImagesApp");
        // Done runs ClearVidsToDownload, then GoToUsers.
        Button done = Btn("DownloadDoneButton", nmsc.phase4Parent.transform, 150f, -200f, nmsc, "ClearVidsToDownload");
        Call(done, psc, "GoToUsers");
        // The controller's test image is a blank sprite.
        nmsc.testImage = Make.BlankSprite();

        // Each user row opens the memories screen and starts its first phase.
        GameObject userRow = Make.Image("UserRow", null, 0f, 0f, 800f, 80f).gameObject;
        // Each row is an 800 × 80 image with a UserScreenUser, a name text and a Button.
        UserScreenUser rowUser = userRow.AddComponent<UserScreenUser>();
        rowUser.text = Make.Text("UserName", userRow.transform, "");
        Button rowButton = userRow.AddComponent<Button>();
        // A row click runs the row's OnClick, then starts the memories screen at phase 1.
        Call(rowButton, rowUser, "OnClick");
        Call(rowButton, nmsc, "GoToPhase1");
        users.userPrefab = Make.Prefab(userRow);

        // ---- full-screen memory ----
        GameObject fullscreen = Make.UI("FullscreenMemory", canvas.transform, 0f, 0f, W, H);
        // The full-screen memory has an Animator and a FullscreenMemory.
        fullscreen.AddComponent<Animator>();
        FullscreenMemory fm = fullscreen.AddComponent<FullscreenMemory>();
        // The toggle button is created first and stretched to 1920 × 1080, so a tap anywhere not
        // covered by later siblings toggles the menu.
        Btn("FullscreenToggleMenuButton", fullscreen.transform, 0f, 0f, fm, "ToggleMenu").GetComponent<RectTransform>().sizeDelta = new Vector2(W, H);
        GameObject video = Make.UI("FullscreenVideo", fullscreen.transform, 0f, 0f, W, H);
        video.AddComponent<RawImage>();
        // The video object carries a RawImage and the MediaPlayerCtrl.
        fm.m_MediaPlayer = video.AddComponent<MediaPlayerCtrl>();
        // A 200-high menu bar runs across the top. It holds the header, the icon at the left, the
        // close button and the save button.
        Image menuBar = Make.Image("FullscreenMenuBar", fullscreen.transform, 0f, 440f, W, 200f);
        fm.header = Make.Text("FullscreenHeader", menuBar.transform, "");
        fm.icon = Make.Image("FullscreenIcon", menuBar.transform, -700f, 0f, 120f, 120f);
        Button closeMemory = Btn("FullscreenCloseButton", menuBar.transform, 860f, 0f, fm, "CloseMemory");
        // Save calls SetDialoxBoxActive with true.
        Button save = Btn("FullscreenSaveButton", menuBar.transform, 660f, 0f, fm, "SetDialoxBoxActive", true);
        // Play, pause and replay all sit at the centre and start inactive.
        fm.m_PlayButton = Btn("FullscreenPlayButton", fullscreen.transform, 0f, 0f, fm, "Play").gameObject.Inactive();
        fm.m_PauseButton = Btn("FullscreenPauseButton", fullscreen.transform, 0f, 0f, fm, "Pause").gameObject.Inactive();
        fm.m_ReplayButton = Btn("FullscreenReplayButton", fullscreen.transform, 0f, 0f, fm, "Replay").gameObject.Inactive();
        GameObject dialog = Make.Image("FullscreenSavedDialog", fullscreen.transform, 0f, -300f, 600f, 150f).gameObject;
        // The saved dialog starts at alpha 0. Its CanvasGroup goes to m_DialoxBox.
        fm.m_DialoxBox = dialog.AddComponent<CanvasGroup>();
        fm.m_DialoxBox.alpha = 0f;
        fm.m_DialogText = Make.Text("FullscreenSavedText", dialog.transform, "");
        // The tint lists: the bar takes the normal colour, the close and save button images the
        // dark colour, the dialog the light colour, and the header and dialog text the text
        // colour.
        fm.tintNormalColor = new System.Collections.Generic.List<Graphic> { menuBar };
        fm.tintDarkColor = new System.Collections.Generic.List<Graphic> { closeMemory.GetComponent<Image>(), save.GetComponent<Image>() };
        fm.tintLightColor = new System.Collections.Generic.List<Graphic> { dialog.GetComponent<Image>() };
        fm.tintTextColor = new System.Collections.Generic.List<Graphic> { fm.header, fm.m_DialogText };
        // The full-screen memory is deactivated last, after every reference on it is set.
        fullscreen.SetActive(false);

        // ---- the controller's references ----
        psc.barAnimator = barAnimator;
        // The controller gets the close button's RectTransform, not the button.
        psc.closeButton = closeButton.GetComponent<RectTransform>();
        psc.memoriesScreen = memories;
        // The two back buttons are those of the bar's registration and the memories screen.
        psc.backButtons = new[] { registerBack, memoriesBack };
        psc.inBarSlidableObject = inBar;
        psc.inBarSlidableRegisterDummy = registerDummy;
        psc.inBarSlidableRegister = registerElement;
        psc.inBarSlidableUsers = usersElement;
        psc.inBarSlidableMemories = memoriesElement;
        psc.openSlidableObject = open;
        psc.openSlideableGeneral = general;
        psc.accessMemories = access;
        psc.instructionsSlidable = instructions;
        psc.instructionsSlidableStart = instructionsStart;
        psc.instructionsTextSlidable = instructionsText;
        psc.instructionsTextSlidableStart = textStart;
        psc.icon = barIcon;
        psc.topBarMenu = menuIcon;
        psc.topBarHouse = houseIcon;
        psc.userList = userList;
        psc.addUserButton = addUser.gameObject;
        psc.addUserButtonPosition = addUserPosition;
        psc.addUserInstruction = addUserInstruction;
    }

    /// <summary>
    /// The code entry: wristband, six-brick and (folded away at Start, shown by its button) ticket
    /// fields in a layout that slides off to the left, the register button pair, and the card that
    /// tells success or failure. Object names start with the prefix.
    /// </summary>
    static RegistrationController Registration(string p, Transform parent)
    {
        // Builds one code-entry screen. The prefix ("New" or "First") keeps the two copies' object
        // names apart, for example NewWristbandCode and FirstWristbandCode, so that Program.Find
        // can tell them apart.
        GameObject root = Make.UI(p + "Registration", parent, 0f, 0f, W, H);
        RegistrationController rc = root.AddComponent<RegistrationController>();
        // The event is created here, before the callers add their listeners to it.
        rc.onRegisterComplete = new UnityEngine.Events.UnityEvent();

        // The layout sits left of centre, so the slide of 1200 takes it off the screen.
        GameObject layout = Make.UI(p + "RegistrationLayout", root.transform, -760f, 0f, 600f, 900f);
        // The layout has an Animator and a VerticalLayoutGroup. Its spacing is stored as the
        // normal value and also applied now.
        layout.AddComponent<Animator>();
        rc.layoutGroup = layout.AddComponent<VerticalLayoutGroup>();
        rc.layoutSpacingNormal = 20f;
        rc.layoutGroup.spacing = rc.layoutSpacingNormal;

        // Wristband, six-brick and ticket fields, each tied to its RegistrationTypes value. The
        // ticket field sits inside its own 600 × 140 row.
        InputField wristband = CodeField(p + "WristbandCode", layout.transform, 300f, RegistrationTypes.WRISTBAND, rc);
        InputField brick = CodeField(p + "BrickCode", layout.transform, 150f, RegistrationTypes.SIX_BRICK, rc);
        GameObject ticketRow = Make.UI(p + "TicketRow", layout.transform, 0f, 0f, 600f, 140f);
        InputField ticket = CodeField(p + "TicketCode", ticketRow.transform, 0f, RegistrationTypes.TICKET, rc);
        rc.layoutTicketObject = ticketRow.GetComponent<RectTransform>();
        // The ticket fold-out is an animation in the game; here the button leaves the row as its
        // clip ends: shown, at full scale and at the height it has before Start folds it.
        Button showTicket = Btn(p + "ShowTicketButton", layout.transform, 0f, -150f, rc, "SetToTicketMode");
        // Calls added after SetToTicketMode: activate the row, set its scale to 1, and restore the
        // sizeDelta read here while the layout is being built.
        Call(showTicket, ticketRow, "SetActive", true);
        Call(showTicket, rc.layoutTicketObject, "set_localScale", Vector3.one);
        Call(showTicket, rc.layoutTicketObject, "set_sizeDelta", rc.layoutTicketObject.sizeDelta);
        rc.layoutTicketButton = showTicket.GetComponent<RectTransform>();

        // The not-ready image and the register button's parent occupy the same spot, 400 × 80 at y
        // = -300.
        Image notComplete = Make.Image(p + "RegisterNotReady", layout.transform, 0f, -300f, 400f, 80f);
        rc.notCompleteButtonParent = notComplete.rectTransform;
        rc.notCompleteText = Make.Text(p + "RegisterNotReadyText", notComplete.transform, "");
        GameObject complete = Make.UI(p + "RegisterButtonParent", layout.transform, 0f, -300f, 400f, 80f);
        rc.completeButtonParent = complete.GetComponent<RectTransform>();
        rc.accessMemoriesBar = complete;
        Button register = Btn(p + "RegisterButton", complete.transform, 0f, 0f, rc, "FinishRegistering");
        rc.accessMemoriesButtonText = Make.Text(p + "RegisterButtonText", register.transform, "");

        // The result card sits 300 right of centre. The failure image overlays the success image,
        // and the failure image, the back-from-failure button and the card all start inactive.
        GameObject card = Make.Image(p + "RegistrationCard", root.transform, 300f, 0f, 800f, 600f).gameObject;
        card.AddComponent<Animator>();
        rc.success = card;
        rc.successImage = Make.Image(p + "SuccessImage", card.transform, 0f, 150f, 200f, 200f).gameObject;
        rc.failureImage = Make.Image(p + "FailureImage", card.transform, 0f, 150f, 200f, 200f).gameObject.Inactive();
        rc.successText = Make.Text(p + "RegistrationCardText", card.transform, "");
        rc.failureButton = Btn(p + "BackFromFailureButton", card.transform, 0f, -200f, rc, "BackFromUnsuccessfulRegister").gameObject.Inactive();
        card.SetActive(false);

        // The controller's field list is in the order wristband, six-brick, ticket.
        rc.inputFieldObjects = new System.Collections.Generic.List<InputField> { wristband, brick, ticket };
        // The colours for complete and incomplete input are a green and a light grey.
        rc.colorComplete = new Color(0.2f, 0.7f, 0.2f, 1f);
        rc.colorIncomplete = new Color(0.75f, 0.75f, 0.75f, 1f);
        return rc;
    }

    /// <summary>A nine-character code field: 11 display slots (3 and 7 are dashes), caret, colour bar.</summary>
    static InputField CodeField(string name, Transform parent, float y, RegistrationTypes type, RegistrationController rc)
    {
        // Nine characters fill 11 slots 50 apart, from -250 to 250. Characters 1 to 3 go in slots
        // 0 to 2, slot 3 is a dash, characters 4 to 6 go in slots 4 to 6, slot 7 is a dash, and
        // characters 7 to 9 go in slots 8 to 10.
        GameObject go = Make.Image(name, parent, 0f, y, 560f, 120f).gameObject;
        InputField field = go.AddComponent<InputField>();
        field.characterLimit = 9;
        RegistrationInputFormatter formatter = go.AddComponent<RegistrationInputFormatter>();
        // RegistrationInput is fetched, not added, so it must already be on the object after the
        // two AddComponent calls. It is used at the end of this method.
        RegistrationInput input = go.GetComponent<RegistrationInput>();
        // The receiver points at the formatter and at the shared controller.
        RegistrationInputReceiver receiver = go.AddComponent<RegistrationInputReceiver>();
        receiver.inputField = formatter;
        receiver.controller = rc;

        formatter.toFormat = field;
        GameObject digits = Make.UI(name + "Digits", go.transform, 0f, 0f, 520f, 100f);
        for (int i = 0; i < 11; i++)
            formatter.numberFields.Add(Make.Text(name + "Digit" + i, digits.transform, "", -250f + i * 50f, 0f));
        formatter.numberFieldParent = digits;
        formatter.placeholderText = Make.Text(name + "Placeholder", go.transform, "").gameObject;
        formatter.spacer = "-";
        formatter.caret = Make.Image(name + "Caret", go.transform, 0f, 0f, 4f, 80f);
        // The caret starts fully transparent.
        formatter.caret.color = new Color(0f, 0f, 0f, 0f);
        formatter.slideUpAmount = 20f;

        input.registrationType = type;
        input.inputColorImage = Make.Image(name + "ColorBar", go.transform, 0f, -5f, 560f, 8f);

        // Each value change first redraws the slots, then checks validity with the controller as
        // its argument.
        field.onValueChanged.AddPersistentListener(formatter, "UpdateDisplay");
        field.onValueChanged.AddPersistentListener(input, "CheckValidity", rc);
        return field;
    }

    /// <summary>A slide rests at the origin of its parent and moves itself; only its panels are UI.</summary>
    static SlidableUI Slidable(string name, Transform parent)
    {
        // The slide's object is a plain transform at its parent's origin. Only the elements below
        // it are UI rectangles.
        return Make.Object(name, parent).AddComponent<SlidableUI>();
    }

    static SlidableUIElement Element(string name, SlidableUI slidable, float x, float y)
    {
        // Each element is a full 1920 × 1080 panel at (x, y) from its slide. That is why an
        // element at x = W is off the screen until it slides in.
        return Make.UI(name, slidable.transform, x, y, W, H).AddComponent<SlidableUIElement>();
    }

    /// <summary>A phase panel of the memories screen, hidden until NewMemoriesScreenController shows it.</summary>
    static GameObject Phase(string name, Transform parent, string key)
    {
        // A key, when given, adds a localized label 100 above the centre. The panel is returned
        // inactive.
        GameObject go = Make.UI(name, parent, 0f, 0f, 1200f, 700f);
        if (key != null)
            Label(name + "Text", go.transform, key, 0f, 100f);
        return go.Inactive();
    }

    /// <summary>
    /// The text starts empty and carries a LocalizationLabel with the key. The GameObject is
    /// returned so callers can take either the Text or the LocalizationLabel from it.
    /// </summary>
    static GameObject Label(string name, Transform parent, string key, float x = 0f, float y = 0f)
    {
        Text text = Make.Text(name, parent, "", x, y);
        text.gameObject.AddComponent<LocalizationLabel>().key = key;
        return text.gameObject;
    }

    /// <summary>
    /// The position comes before the target here, unlike in Make.Button. A null target and method
    /// give a button with nothing wired.
    /// </summary>
    static Button Btn(string name, Transform parent, float x, float y, Object target, string method, object argument = null)
    {
        return Make.Button(name, parent, target, method, argument, x, y);
    }

    /// <summary>
    /// Appends one more persistent listener. Listeners run in the order they were added, after any
    /// that Btn or Make.Button wired, and the button is returned for chaining.
    /// </summary>
    static Button Call(Button button, Object target, string method, object argument = null)
    {
        button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }
}
