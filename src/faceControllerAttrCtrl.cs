/*
 * Drives a face material from a controller transform: the chosen attribute's absolute value times
 * multiplier falls into one of four steps, each with its own texture and tint, and the pair is
 * written to faceGEO's renderer material. The work is throttled by a frame counter rather than by
 * time.
 */
using UnityEngine;

/// <summary>
/// Once every 11 frames, picks one of four textures and tints from how far faceCONT has moved or scaled
/// on one axis. Only the attribute strings "localPosition.x/.y/.z" and "localScale.x" are handled;
/// any other value leaves the material unchanged.
/// </summary>
public class faceControllerAttrCtrl : MonoBehaviour {
 
public string controllingAttribute ;
public float multiplier;
public Texture one;public Texture two;public Texture three;public Texture four;

public Transform faceCONT;
public Transform faceGEO;
public Color colorOne;
public Color colorTwo;
public Color colorThree;
public Color colorFour;



/// <summary>
/// Renderer.material gives this renderer its own material instance, so the changes touch only this
/// face and not other objects sharing the asset.
/// </summary>
private Material faceMAT;
/// <summary>
/// Counts frames down from 10; evaluation runs only on the frame it is 0, so the first Update
/// evaluates at once.
/// </summary>
private float timer;
	// Use this for initialization
	void Start () {
		faceMAT = faceGEO.GetComponent<Renderer>().material;
		timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (timer == 0) {
			if (controllingAttribute == "localPosition.x") 
			{
				// The checks run in order and each match overwrites the one before, so the highest
				// threshold reached wins: x 0.5 with multiplier 4 gives 2, selecting texture three
				// and colorThree. With a negative multiplier only a zero value passes the first
				// check.
				if (Mathf.Abs(faceCONT.transform.localPosition.x) * multiplier >= 0) { faceMAT.SetTexture ("_MainTex", one);faceMAT.color = colorOne; }
				if (Mathf.Abs(faceCONT.transform.localPosition.x) * multiplier >= 1) { faceMAT.SetTexture ("_MainTex", two);faceMAT.color = colorTwo; }
				if (Mathf.Abs(faceCONT.transform.localPosition.x) * multiplier >= 2) { faceMAT.SetTexture ("_MainTex", three);faceMAT.color = colorThree; }
				if (Mathf.Abs(faceCONT.transform.localPosition.x) * multiplier >= 3) { faceMAT.SetTexture ("_MainTex", four);faceMAT.color = colorFour; }

			}
			if (controllingAttribute == "localPosition.y") 
			{
				if (Mathf.Abs(faceCONT.transform.localPosition.y) * multiplier >= 0) { faceMAT.SetTexture ("_MainTex", one);faceMAT.color = colorOne; }
				if (Mathf.Abs(faceCONT.transform.localPosition.y) * multiplier >= 1) { faceMAT.SetTexture ("_MainTex", two);faceMAT.color = colorTwo; }
				if (Mathf.Abs(faceCONT.transform.localPosition.y) * multiplier >= 2) { faceMAT.SetTexture ("_MainTex", three);faceMAT.color = colorThree; }
				if (Mathf.Abs(faceCONT.transform.localPosition.y) * multiplier >= 3) { faceMAT.SetTexture ("_MainTex", four);faceMAT.color = colorFour; }
			}
			if (controllingAttribute == "localPosition.z") 
			{
				if (Mathf.Abs(faceCONT.transform.localPosition.z) * multiplier >= 0) { faceMAT.SetTexture ("_MainTex", one);faceMAT.color = colorOne; }
				if (Mathf.Abs(faceCONT.transform.localPosition.z) * multiplier >= 1) { faceMAT.SetTexture ("_MainTex", two);faceMAT.color = colorTwo; }
				if (Mathf.Abs(faceCONT.transform.localPosition.z) * multiplier >= 2) { faceMAT.SetTexture ("_MainTex", three);faceMAT.color = colorThree; }
				if (Mathf.Abs(faceCONT.transform.localPosition.z) * multiplier >= 3) { faceMAT.SetTexture ("_MainTex", four);faceMAT.color = colorFour; }
			}
			if (controllingAttribute == "localScale.x") 
			{
				// Scale uses the same thresholds, so a scale of 1 with multiplier 1 already
				// selects texture two.
				if (Mathf.Abs(faceCONT.transform.localScale.x) * multiplier >= 0) { faceMAT.SetTexture ("_MainTex", one);faceMAT.color = colorOne; }
				if (Mathf.Abs(faceCONT.transform.localScale.x) * multiplier >= 1) { faceMAT.SetTexture ("_MainTex", two);faceMAT.color = colorTwo; }
				if (Mathf.Abs(faceCONT.transform.localScale.x) * multiplier >= 2) { faceMAT.SetTexture ("_MainTex", three);faceMAT.color = colorThree; }
				if (Mathf.Abs(faceCONT.transform.localScale.x) * multiplier >= 3) { faceMAT.SetTexture ("_MainTex", four);faceMAT.color = colorFour; }

			}
			// Counted in frames, so the refresh rate follows the frame rate: at 60 fps the face
			// updates about every 0.18 s.
			timer = 10;
		} else {
			timer -= 1 ;
		}
	}
}
