/*
 * Plays game and interface sounds as one-shots on this object's AudioSource, each with a random
 * pitch between 0.85 and 1.15 unless a lock is on. A Sparkle or RoomUnlocked sound sets pitch to 1
 * and turns on m_PlayingSparkle, which keeps pitch at 1 for a fixed time (10 s or 7.5 s) until a
 * delayed call clears it. Other code calls PlaySFX directly or reaches PlayGUISFX by SendMessage
 * with a GUISFXClip value. The clip arrays are filled in the inspector and indexed either at
 * random or by position.
 */
using System;
using UnityEngine;
public class SFXController : MonoBehaviour
{
    /// <summary>
    /// While set, no play call picks a random pitch and Update puts the pitch back to 1 every
    /// frame; Sparkle and RoomUnlocked both set it and clear it later.
    /// </summary>
    private bool m_PlayingSparkle;
    /// <summary>
    /// Join, PullApart and Drop each pick a random clip from their own array, so each of these
    /// arrays needs at least one entry.
    /// </summary>
    public AudioClip[] m_JoinClips;
    public AudioClip[] m_PullApartClips;
    public AudioClip[] m_DropClips;
    /// <summary>
    /// Indexed by SpecialClip value, CAGreen 0 to CAYellow 3, so it needs four clips in that order.
    /// </summary>
    public AudioClip[] m_SpecialClips;
    public AudioClip m_SparkleClip;

    /// <summary>
    /// Indexed 0 to 10 in GUISFXClip order, SmallButtonPressed to BrickBuildUp, so it needs 11
    /// clips; PlayGUISFX compares by enum name and uses literal indices, so reordering the enum
    /// does not move the clips.
    /// </summary>
    public AudioClip[] m_GUIClips;

    public enum SFX
    {
        Join,
        PullApart,
        Drop,
        Special,
        Sparkle
    }

    public enum GUISFX
    {
        Join,
        PullApart,
        Drop,
        Rattle
    }

    public enum GUISFXClip
    {
        SmallButtonPressed,
        SmallButtonReleased,
        MediumButtonPressed,
        MediumButtonReleased,
        LargeButtonPressed,
        LargeButtonReleased,
        RoomUnlocked,
        CarouselSpin,
        LogoBrickShake,
        ButtonDisappear,
        BrickBuildUp
    }

    public enum SpecialClip
    {
        CAGreen,
        CABlue,
        CARed,
        CAYellow
    }

    private void Update()
    {
        // Resets pitch each frame during the lock, undoing any pitch another caller sets on the
        // same AudioSource in that time.
        if (m_PlayingSparkle) {
            this.GetComponent<AudioSource>().pitch = 1f;
        }
    }

    /// <summary>
    /// i_SClip is read only for SFX.Special and defaults to CAGreen; every other SFX value ignores
    /// it.
    /// </summary>
    public void PlaySFX(SFXController.SFX i_Clip, SFXController.SpecialClip i_SClip = SFXController.SpecialClip.CAGreen)
    {
        if (i_Clip == SFXController.SFX.Join)
        {
            // The int overload of Random.Range excludes the upper bound, so the index runs from 0
            // to Length - 1: with three clips it is 0, 1 or 2.
            int clipIndex = UnityEngine.Random.Range(0, this.m_JoinClips.Length);
            if (!m_PlayingSparkle) {
                // Pitch belongs to the shared source, so the random value set here stays on it
                // until the next play call or the lock changes it.
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_JoinClips[clipIndex]);
        }
        else if (i_Clip == SFXController.SFX.PullApart)
        {
            int clipIndex = UnityEngine.Random.Range(0, this.m_PullApartClips.Length);
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_PullApartClips[clipIndex]);
        }
        else if (i_Clip == SFXController.SFX.Drop)
        {
            int clipIndex = UnityEngine.Random.Range(0, this.m_DropClips.Length);
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_DropClips[clipIndex]);
        }
        else if (i_Clip == SFXController.SFX.Special) {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_SpecialClips[(int)i_SClip]);
        } else if (i_Clip == SFXController.SFX.Sparkle) {
            m_PlayingSparkle = true;
            this.GetComponent<AudioSource>().pitch = 1f;
            this.GetComponent<AudioSource>().PlayOneShot(this.m_SparkleClip);
            // Random pitch stays off for 10 seconds while the sparkle clip plays.
            UnityUtilities.ExecuteAfterDelay(this, 10f, delegate { m_PlayingSparkle = false; });
        }
    }

    /// <summary>
    /// ButtonAnimator reaches this through SendMessage, passing the enum value as the message
    /// argument; a value with no branch plays nothing.
    /// </summary>
    public void PlayGUISFX(SFXController.GUISFXClip i_Clip)
    {
        if (i_Clip == SFXController.GUISFXClip.SmallButtonPressed)
        {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            // Every GUI branch except RoomUnlocked follows this pattern: random pitch unless
            // locked, then the clip at the branch's fixed index.
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[0]);
        }
        else if (i_Clip == SFXController.GUISFXClip.SmallButtonReleased)
        {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[1]);
        }
        else if (i_Clip == SFXController.GUISFXClip.MediumButtonPressed)
        {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[2]);
        }
        else if (i_Clip == SFXController.GUISFXClip.MediumButtonReleased)
        {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[3]);
        }
        else if (i_Clip == SFXController.GUISFXClip.LargeButtonPressed)
        {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[4]);
        }
        else if (i_Clip == SFXController.GUISFXClip.LargeButtonReleased)
        {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[5]);
        }
        else if (i_Clip == SFXController.GUISFXClip.RoomUnlocked)
        {
            // Uses the same lock as Sparkle but for 7.5 s; because both share one flag, whichever
            // delayed clear runs first ends the lock, even if the other sound started later.
            this.GetComponent<AudioSource>().pitch = 1f;
            m_PlayingSparkle = true;
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[6]);
            UnityUtilities.ExecuteAfterDelay(this, 7.5f, delegate 
            {
                m_PlayingSparkle = false;
            });
        }
        else if (i_Clip == SFXController.GUISFXClip.CarouselSpin)
        {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[7]);
        }
        else if (i_Clip == SFXController.GUISFXClip.LogoBrickShake)
        {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[8]);
        }
        else if (i_Clip == SFXController.GUISFXClip.ButtonDisappear)
        {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[9]);
        }
        else if (i_Clip == SFXController.GUISFXClip.BrickBuildUp)
        {
            if (!m_PlayingSparkle) {
                this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            }
            this.GetComponent<AudioSource>().PlayOneShot(this.m_GUIClips[10]);
        }
    }
}
