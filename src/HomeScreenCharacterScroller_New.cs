/*
 * Drives a home-screen carousel of room pins: each pin is instantiated from a prefab, styled by
 * whether its room is completed, and pivoted below itself so rotation swings it along an arc.
 * SpawnFromLeft and SpawnFromRight rotate the current middle pin out to one side while the new pin
 * rotates in from the other, and isBusy stays true until the incoming rotation finishes. Pins
 * leaving the carousel are queued in toRemove and destroyed on the next Update. A newly completed
 * room spawned in the middle locks input, plays a random reveal animation and may then move to the
 * progress screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeScreenCharacterScroller_New : MonoBehaviour
{
    public GameObject roomPrefab;
    public RectTransform leftFade;
    public RectTransform rightFade;
    public RectTransform middleObj;

    public Sprite unlockedMask;
    public Sprite lockedMask;
    public Sprite unlockedMaskBorder;
    public Sprite lockedMaskBorder;

    /// <summary>
    /// Pins waiting to be destroyed; filled by SpawnMiddle and by RotatePinOut when its rotation
    /// ends, emptied each Update.
    /// </summary>
    List<RectTransform> toRemove = new List<RectTransform>();

    /// <summary>
    /// Start rotations for incoming pins, set in Awake to -60 and +60 degrees about z from
    /// angleBetweenPins.
    /// </summary>
    Quaternion leftBorder;
    Quaternion rightBorder;

    float angleBetweenPins = 60;

    /// <summary>
    /// Set by the directional spawns and cleared only when a RotatePinIn routine completes.
    /// </summary>
    public bool isBusy;

    int rotatingObjects = 0;
    Coroutine rotateInRoutine;
    Coroutine rotateOutRoutine;

	void Awake()
	{
        leftBorder = Quaternion.Euler(0, 0, -angleBetweenPins);
        rightBorder = Quaternion.Euler(0, 0, angleBetweenPins);
	}

	void Update ()
	{
		// Walks backwards so removing the current entry never shifts an entry not yet visited.
		for(int i = toRemove.Count-1; i >= 0; i--)
		{
			Destroy(toRemove[i].gameObject);
			toRemove.Remove(toRemove[i]);
		}
	}

    public void SpawnMiddle(HomeScreenRoom room, bool firstTimeCompleted = false)
    {
        // The old middle pin is not animated; it is destroyed on the next Update.
        if (middleObj != null)
        {
            // Already an object in middle, start removing it
            toRemove.Add(middleObj);
        }

        RectTransform newObj = CreateNewObject(room.GetColor(), room.GetMinifigImage(), room.IsCompleted(), room.GetFormattedName(), true, firstTimeCompleted, room.GetIcon());
        middleObj = newObj;
    }

    /// <summary>
    /// Turns the pin by targetRotation from its current rotation over 0.5 seconds; e.g. a pin at
    /// the -60 left border with targetRotation 60 ends at 0, the middle.
    /// </summary>
    public void RotatePinIn(RectTransform pin, float targetRotation)
    {
        Quaternion startRotation = pin.localRotation;
        CanvasGroup canvasGroup = pin.GetComponent<CanvasGroup>();

        rotateInRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, delegate (float progress) {
            float t = UnityUtilities.CurveSuperBouncy.Evaluate(progress);
            pin.localRotation = startRotation * Quaternion.AngleAxis(targetRotation * t, new Vector3(0, 0, 1));

            // Fades in during the first half only: progress 0.25 gives alpha 0.5, and alpha stays
            // 1 afterwards.
            if (progress <= 0.5f)
            {
                canvasGroup.alpha = Mathf.Lerp(0, 1, progress * 2);
            }

            // The final step snaps alpha to 1 and releases isBusy for the next spin.
            if (progress == 1)
            {
                canvasGroup.alpha = 1;
                isBusy = false;
                rotateInRoutine = null;
            }
        });
    }

    public void RotatePinOut(RectTransform pin, float targetRotation)
    {
        Quaternion startRotation = pin.localRotation;
        CanvasGroup canvasGroup = pin.GetComponent<CanvasGroup>();

        bool t_SoundPlayed = false;
        rotateOutRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, delegate (float progress) {
            float t = UnityUtilities.CurveSuperBouncyOut.Evaluate(progress);

            pin.localRotation = startRotation * Quaternion.AngleAxis(targetRotation * t, new Vector3(0, 0, 1));

            // The carousel sound plays once, on the first step past 20% progress.
            if (progress > 0.2f && !t_SoundPlayed)
            {
                HomeScreenController.Instance.GetComponentInChildren<SFXController>().SendMessage("PlayGUISFX", SFXController.GUISFXClip.CarouselSpin);
                t_SoundPlayed = true;
            }

            // Fades out during the second half: progress 0.75 gives alpha 0.5.
            if (progress >= 0.5f)
            {
                canvasGroup.alpha = Mathf.Lerp(1, 0, (progress-0.5f) * 2);
            }

            if (progress == 1)
            {
                canvasGroup.alpha = 0;
                toRemove.Add(pin);
                rotateOutRoutine = null;
            }
        });
    }

    public void SpawnFromLeft(HomeScreenRoom room, bool interrupt = false)
    {
        RectTransform newObj = CreateNewObject(room.GetColor(), room.GetMinifigImage(), room.IsCompleted(), room.GetFormattedName(), false);
        newObj.localRotation = leftBorder;

        // The outgoing pin goes to the right because the new one enters from the left; with no
        // middle pin, rightFade keeps its earlier value.
        if (middleObj != null)
            rightFade = middleObj;

        middleObj = newObj;

        RotatePinOut(rightFade, angleBetweenPins);
        middleObj.GetComponent<CanvasGroup>().alpha = 0;

        // Starting 0.25 seconds in, halfway through the outgoing 0.5-second spin, lets the two
        // pins overlap; the delegate reads middleObj when it runs.
        UnityUtilities.ExecuteAfterDelay(this, 0.25f, delegate ()
        {
            RotatePinIn(middleObj, angleBetweenPins);
        });

        isBusy = true;
    }

    public void SpawnFromRight(HomeScreenRoom room)
    {
        RectTransform newObj = CreateNewObject(room.GetColor(), room.GetMinifigImage(), room.IsCompleted(), room.GetFormattedName(), false);
        newObj.localRotation = rightBorder;

        if (middleObj != null)
            leftFade = middleObj;

        middleObj = newObj;

        RotatePinOut(leftFade, -angleBetweenPins);
        middleObj.GetComponent<CanvasGroup>().alpha = 0;

        UnityUtilities.ExecuteAfterDelay(this, 0.25f, delegate ()
        {
            RotatePinIn(middleObj, -angleBetweenPins);
        });

        isBusy = true;
    }

    /// <summary>
    /// Relies on the prefab's child Image order: index 1 background, 2 icon, 3 mask, 4 minifig, 5
    /// mask border.
    /// </summary>
    public RectTransform CreateNewObject(Color backgroundColor, Sprite minifig, bool isCompleted, string text, bool fromMiddle, bool firstTimeCompleted = false, Sprite icon = null)
    {
        GameObject go = Instantiate(roomPrefab);
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(gameObject.transform, false);

        Image background = rt.GetComponentsInChildren<Image>()[1];
        background.color = backgroundColor;

        Image minifigImg = rt.GetComponentsInChildren<Image>()[4];
        minifigImg.sprite = minifig;

        if (!isCompleted)
        {
            // Room is not completed
            rt.GetComponentsInChildren<Image>()[3].sprite = lockedMask;
            rt.GetComponentsInChildren<Image>()[5].sprite = lockedMaskBorder;
            minifigImg.color = backgroundColor;
            // For this room the locked minifig tint is moved 86.25% of the way from the room
            // colour toward white.
            if (text == "History")
                minifigImg.color = Color.Lerp(backgroundColor, Color.white, 0.8625f);
            // Locked rooms show a smaller minifig than completed ones (469x494 against 720x1280).
            minifigImg.GetComponent<RectTransform>().sizeDelta = new Vector2(469, 494);
            minifigImg.GetComponent<RectTransform>().localPosition = new Vector3(0f, 35, 0);
        }
        else
        {
            // Room is completed
            rt.GetComponentsInChildren<Image>()[3].sprite = unlockedMask;
            rt.GetComponentsInChildren<Image>()[5].sprite = unlockedMaskBorder;

            minifigImg.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 1280);
            minifigImg.GetComponent<RectTransform>().localPosition = new Vector3(-12, 24, 0);
        }

        if (fromMiddle && firstTimeCompleted)
        {
            // If its being spawned for the first time in the middle of the caroussel and it has been completed
            // Apply the animations and fairy dust
            Image iconImg = rt.GetComponentsInChildren<Image>()[2];
            iconImg.sprite = icon;

            go.GetComponent<Animator>().SetBool("NewlyCompleted", true);
            // The upper bound is exclusive, so 0 to 4 map one to one onto Reveal1 to Reveal5; e.g.
            // 2 picks Reveal3.
            int random = UnityEngine.Random.Range(0, 5);

            string anim = string.Empty;
            switch(random)
            {
                case 0:
                    anim = "Reveal1";
                    break;
                case 1:
                    anim = "Reveal2";
                    break;
                case 2:
                    anim = "Reveal3";
                    break;
                case 3:
                    anim = "Reveal4";
                    break;
                case 4:
                    anim = "Reveal5";
                    break;
            }

            // A missing key reads as 1, so a player with no stored value is treated as completing
            // a first room and gets the longer lock.
            if (PlayerPrefs.GetInt("FirstRoomCompletion", 1) == 1)
            {
                // Lock input for 5seconds and then show fx
                GameInitializer.Instance.LockInput(5f);
            }
            else
            {
                GameInitializer.Instance.LockInput(3f);
                // Lock input for 3 seconds and then show fx
            }
            

            PlayerPrefs.SetInt("FirstTimeCompletion", 0);

            // The reveal trigger fires 0.75 seconds after spawning, inside the input lock. The
            // reveal's fairy dust starts with it (the pin's animator cannot reach this class).
            UnityUtilities.ExecuteAfterDelay(this, 0.75f, delegate ()
            {
                go.GetComponent<Animator>().SetTrigger(anim);
                FairyDustStarted();
            });
        }

        // A pivot 0.75 heights below the bottom edge makes every localRotation swing the pin
        // around a point under the carousel.
        UIUtilities.SetPivot(rt, new Vector2(0.5f, -0.75f));

        return rt;
    }

    /// <summary>
    /// Runs 0.75 seconds after the reveal trigger, 1.5 seconds after spawning, so it still falls
    /// inside the 3- or 5-second input lock.
    /// </summary>
    private void FairyDustStarted()
    {
        UnityUtilities.ExecuteAfterDelay(this, 0.75f, delegate ()
        {
 			// Only the first room completion clears its flag, enables the progress button and
 			// moves to the progress screen.
 			if(PlayerPrefs.GetInt("FirstRoomCompletion", 1) == 1)
 			{
	            PlayerPrefs.SetInt("FirstRoomCompletion", 0);
	            PlayerPrefs.SetInt("ProgressButtonActive", 1);
	            HomeScreenController.Instance.MoveToProgress(true);
 			} 
 			else if(PlayerPrefs.GetInt("AllRoomsCompleted", 0) == 1)
 			{
 			}
        });
    }
}
