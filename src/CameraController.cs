/*
 * Eases the camera each frame toward a target local position and, for an orthographic camera, a
 * target size, optionally keeping it aimed at targetLookAt. Awake starts the targets at the
 * camera's own values, so nothing moves until other code changes them.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
    [Header("Objects")]
    public Camera cam;

    [Header("Targets")]
    public Vector3 targetPosition;
    public float targetOrthViewSize;
    public Transform targetLookAt;

    [HideInInspector]
    public float defaultOrthSize;

    [HideInInspector]
    public float defaultFoV;

    [Header("Options")]
    [Range(0.0f, 1.0f)]
    public float adjustSpeed = 0.02f;
    public bool useLookAt = true;

    private void Awake()
    {
        cam = GetComponent<Camera>();

        targetPosition = transform.localPosition;
        targetOrthViewSize = cam.orthographicSize;
        defaultOrthSize = cam.orthographicSize;
        defaultFoV = cam.fieldOfView;

        if (useLookAt) {
            transform.LookAt(targetLookAt);
        }
    }

    private void Update()
	{
        // A missing look target switches look-at off for good, so setting targetLookAt later does
        // not turn it back on by itself.
        if(targetLookAt == null && useLookAt)
        {
            useLookAt = false;
        }

		// Scales adjustSpeed by how many physics steps this frame lasted: adjustSpeed 0.02,
		// deltaTime 0.01 and fixedDeltaTime 0.02 give 0.01 of the remaining gap this frame.
		float speed = adjustSpeed * Time.deltaTime * (1 / Time.fixedDeltaTime);
		transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, speed);

        if(useLookAt) { 
		    transform.LookAt(targetLookAt);
        }

		if (cam.orthographic)
		{
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetOrthViewSize, speed);
		}
    }

    public void ResetFieldOfView()
    {
        cam.fieldOfView = defaultFoV;
        cam.orthographicSize = defaultOrthSize;
    }

}
