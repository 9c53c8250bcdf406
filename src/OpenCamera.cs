/*
 * Waits for the user to grant webcam access, then streams the camera into this object's material.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DevelopEngine;

public class OpenCamera : MonoSingleton<OpenCamera> {
	private WebCamTexture tex;

	IEnumerator Start() {
		// Yielding the request suspends Start until the user answers the permission prompt.
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

		// If access is denied, nothing else happens.
		if (Application.HasUserAuthorization(UserAuthorization.WebCam)) {
			WebCamDevice[] devices;

			devices = WebCamTexture.devices;

			// Requests a 400x300 texture at 12 frames per second. It needs a Renderer on the same
			// object.
			tex = new WebCamTexture (400, 300, 12);

			GetComponent<Renderer> ().material.mainTexture = tex;
			tex.Play ();
		}
	}
}
