/*
 * Holds a silence clip, a map from each LegoSound value to a clip, and a list of AudioSource
 * components. The play and stop entry points take a sound, an optional delay or a flag. Init only
 * flips its guard flag on the first call.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class AudioSources : MonoBehaviour
{

    public AudioClip silence;

    public enum LegoSound
    {
        BUTTONSMALL_IN = 0,
        BUTTONSMALL_OUT = 1,
        BUTTONMEDIUM_IN = 2,
        BUTTONMEDIUM_OUT = 3,
        BUTTONBIG_IN = 4,
        BUTTONBIG_OUT = 5,
        BUTTONAPPEAR = 6,
        BUTTONDISAPPEAR = 7,
        LOGINSOUND = 8,
        LOGOUTSOUND = 9,
        BRICKJOIN_XS = 10,
        BRICKJOIN_S = 11,
        BRICKJOIN_M = 12,
        BRICKJOIN_L = 13,
        BRICKJOIN_XL = 14,
        BRICKPULL_XS = 15,
        BRICKPULL_S = 16,
        BRICKPULL_M = 17,
        BRICKPULL_L = 18,
        BRICKPULL_XL = 19,
        COUNTDOWN = 20,
        PHOTO = 21,
        FOCUS = 22,
        SWIPE1 = 23,
        SWIPE2 = 24,
        SCAN_WRISTBAND = 25,
        ATTENTIONSOUND = 26,
        ALERT = 27,
		/// <summary>
		/// These members carry no explicit value, so they continue from ALERT: TIMETICKING is 28,
		/// CELEBRATION 29, INMAPSTATION 30 and SPARKLES 31.
		/// </summary>
		TIMETICKING,
		CELEBRATION,
		INMAPSTATION,
		SPARKLES
    }

    public Dictionary<LegoSound, AudioClip> audioDictionary = new Dictionary<LegoSound, AudioClip>();

    bool initDone = false;

    List<AudioSource> sources = new List<AudioSource>();

    public void Init()
    {
        if (!initDone)
        {
            initDone = true;
        }
    }

    public void PlayAudio(LegoSound audioClip)
    {

    }

    public void PlayAudio(LegoSound audioClip, float delay)
    {

    }

    public void StopAudio(LegoSound audioClip)
    {
       
    }

    public void StopAudio()
    {
       
    }

    public void StopAudio(bool clearAudioSources)
    {

    }

    /// <summary>
    /// Returns the silence clip whatever path is passed.
    /// </summary>
    AudioClip LoadAudio(string path)
    {
        return silence;
    }

}
