/*
 * Does a raycast and fades items that are hit
 * 
 * Attach this script to the main camera
 * 
 */

using UnityEngine;

public class MouseTransparency : MonoBehaviour {

	void Update() {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The mask limits the ray to layer 8. Only the nearest hit fades, so objects behind it
        // stay opaque.
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, (1 << 8))) {
            AutoTransparency transparency = hit.collider.gameObject.GetComponent<AutoTransparency>();
            if (transparency != null) {
                transparency.BeTransparent();
            }
        }
	}
}
