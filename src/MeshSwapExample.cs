//
// This script example shows various ways to create and manage models at runtime.
//

using UnityEngine;

public class MeshSwapExample: MonoBehaviour
{
	public GameObject highPolyObject;
	public GameObject lowPolyObject;
	
	void Awake()
	{
		// Either create a new object based on the lowPolyObject
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// The copy appears at this object's position with no rotation and is not parented to
			// it.
			Instantiate( lowPolyObject, transform.position, Quaternion.identity );
		}
		// Or create a new object based on the highPolyObject
		else {
			Instantiate( highPolyObject, transform.position, Quaternion.identity );
		}
	}
}
