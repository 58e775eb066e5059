using UnityEngine;

/// <summary>
/// Viewport camera that fits its view to the screen area between two corner
/// transforms, as seen by the source camera.
/// 
/// This ensures that the content remains within the viewable area even with varying
/// aspect ratio screens (iPhone, PC/Mac, android, iPad, etc).
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// The camera used to display the background and other world images.
	/// If not specified, the main camera is used.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left corner of the viewport.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right corner of the viewport.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// If your camera is using an orthographic projection, "full size"
	/// value lets you define what the height of the viewport should be
	/// when the window is at full height size. All other window sizes are
	/// adjusted relative to the full size.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	/// <summary>
	/// Cache the camera and set the initial values.
	/// </summary>

	void Start ()
	{
		mCam = GetComponent<Camera>();

		// If the source camera is not specified, find the main in-world camera
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Update the viewport every frame.
	/// </summary>

	void LateUpdate ()
	{
		// If either corner is unassigned the camera is left exactly as it was, enabled or not.
		if (topLeft != null && bottomRight != null)
		{
			// Only the top-left marker's active state is checked; hiding it switches this camera
			// off.
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 v0 = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 v1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Normalized viewport rect. Screen y grows upward, so the bottom-right marker
				// gives the lower edge. On a 1000x800 screen with v0=(100,700) and v1=(900,100),
				// the rect is (0.1, 0.125, 0.8, 0.75).
				Rect rect = new Rect(
					v0.x / Screen.width,
					v1.y / Screen.height,
					(v1.x - v0.x) / Screen.width,
					(v0.y - v1.y) / Screen.height);

				// With fullSize 1 and a rect height of 0.75, the orthographic size becomes 0.75.
				float size = fullSize * rect.height;

				// Values are written only when they change, since this runs every frame.
				if (rect != mCam.rect) mCam.rect = rect;

				if (mCam.orthographicSize != size) mCam.orthographicSize = size;

				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
