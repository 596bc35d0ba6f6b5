/*
 * Make a model transparent when the mouse hovers over it, but check this for every obscuring object
 * 
 * Attach this script to all obscuring objects with this layer structure:
 * Blending/AutoTransparent
 * 
 */

using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class AutoTransparency : MonoBehaviour {
	
	private float _mTargetTransparancy = 1.0f;
	
	public float BlendSpeed = 1.0f;
	
	public void BeTransparent() {
		_mTargetTransparancy = 0.6f;
	}
	
	void Update() {
		// Stops adjusting once alpha is within 0.01 of the target.
		if (Mathf.Abs(_mTargetTransparancy - renderer.material.color.a) > 0.01f) {
			Color temp = renderer.material.color;
			temp.a = Mathf.Lerp(temp.a, _mTargetTransparancy, Time.deltaTime*BlendSpeed);
			renderer.material.color = temp;
		}
		// Reset every frame, so the fade holds only while BeTransparent keeps being called. Once
		// the calls stop, alpha returns toward 1.
		_mTargetTransparancy = 1.0f;
	}
}
