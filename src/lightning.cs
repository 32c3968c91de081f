/*
 * Flickers an object and a projector's light based on the z scale of a control transform. Update
 * turns both off at low values, and otherwise starts one timer coroutine at a time, which after
 * 0.1 seconds sets a jittered scale and brightness.
 */
using UnityEngine;
using System.Collections;

public class lightning : MonoBehaviour {

	public Transform controllerAmount;
	public Transform objOne;
	public GameObject lightProj;
	float timerCounter;
	float oldRandAdd;
	/// <summary>
	/// Set to 1 while the timer coroutine runs, so Update starts no second one.
	/// </summary>
	int timerActive;
	Material lightMat;

	void Start () {
		lightMat = lightProj.GetComponent<Projector> ().material;
		lightMat.color = new Color (0.0f, 0.0f, 0.0f, 1.0f);
	}

	// Update is called once per frame
	void Update () {
		if (controllerAmount.transform.localScale.z <= 0.25f) {
			objOne.localScale = new Vector3(0.0f,0.0f,0.0f);
			lightMat.color = new Color (0.0f, 0.0f, 0.0f, 1.0f);
		} else if (timerActive == 0) {
			timerActive = 1;
			StartCoroutine ("timer");
		}
	}

	IEnumerator timer () {
		yield return new WaitForSeconds(0.1f);
		float randAdd = Random.Range(-0.5f, 0.5f);
		float driverValue = controllerAmount.transform.localScale.z + randAdd;

		// When the jittered driver reaches 1.0, this sine sum switches the object fully on or off;
		// for example, a sum of 0.5 gives 0.
		float addSine = Mathf.Sin(Time.time*20)*3.0f + Mathf.Sin(Time.time*10)*1.5f + driverValue;
		if (addSine < 0.75f) {
			addSine = 0.0f;
		} else {
			addSine = 1.0f;
		}

		if (driverValue <= 0.25f) {
			objOne.localScale = new Vector3(0.0f,0.0f,0.0f);
			lightMat.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		} else if (driverValue < 1.0f) {
			objOne.localScale = new Vector3(-1.0f,1.0f,-1.0f);
			lightMat.color = new Color(1.0f+randAdd, 1.0f+randAdd, 1.0f+randAdd, 1.0f);
		} else {
			objOne.localScale = new Vector3(-1.0f*addSine, 1.0f*addSine, -1.0f*addSine);
			lightMat.color = new Color(1.0f+(randAdd*2.0f), 1.0f+(randAdd*2.0f), 1.0f+(randAdd*2.0f), 1.0f);
		}

		timerActive = 0;
	}
}
