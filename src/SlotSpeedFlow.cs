/*
 * Scrolls the main texture offset by uvAnim per second while the object is active, using the
 * shared material, so every renderer using it moves.
 */
using UnityEngine;

public class SlotSpeedFlow : MonoBehaviour
{
		public Vector2 uvAnim = new Vector2(0, 10);
		string tex = "_MainTex";
		Renderer ren;
		GameObject obj;
		Vector2 uvCurrent = Vector2.zero;
	
		void OnEnable(){
		ren = renderer;
		obj = gameObject; // for if we want to turn it off...
		}
	
	void LateUpdate(){
		if (obj.activeSelf) {
			uvCurrent += uvAnim*Time.deltaTime;
			ren.sharedMaterial.SetTextureOffset(tex, uvCurrent);
		}
	}
}
