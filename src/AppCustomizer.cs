/*
 * Poses the main camera for store-asset capture. Each Pre method copies the position and rotation
 * of a preset Transform onto mainCamera, and ResetForBuild restores the default pose. The store
 * title, keyword and image paths are kept as plain fields. All hooks are virtual so a subclass can
 * replace them; the about-text and Post hooks do nothing here.
 */
using UnityEngine;

public class AppCustomizer : MonoBehaviour
{
	public GameObject mainCamera;

	public Transform transformDefault;

	public Transform transformIcon;

	public Transform transformScreenshot1;

	public Transform transformScreenshot2;

	public string keyword;

	public string storeTitle = "Store Title";

	public string image1Filename = "Assets/Resources/DynamicImages/back.jpeg";

	public string image2Filename = "Assets/Resources/Slot_Icons/Icon_005.jpeg";

	public virtual void SetKeyword(string val)
	{
		keyword = val;
	}

	public virtual void SetAboutText(string val)
	{
	}

	public virtual void SetStoreTitle(string val)
	{
		storeTitle = val;
	}

	public virtual void PreIconshot()
	{
		// Only world position and rotation are copied and scale is left alone; the target
		// Transform must be assigned.
		mainCamera.transform.position = transformIcon.position;
		mainCamera.transform.rotation = transformIcon.rotation;
	}

	public virtual void PreScreenshot1()
	{
		mainCamera.transform.position = transformScreenshot1.position;
		mainCamera.transform.rotation = transformScreenshot1.rotation;
	}

	public virtual void PreScreenshot2()
	{
		mainCamera.transform.position = transformScreenshot2.position;
		mainCamera.transform.rotation = transformScreenshot2.rotation;
	}

	public virtual void PostScreenshot1()
	{
	}

	public virtual void PostScreenshot2()
	{
	}

	public virtual void ResetForBuild()
	{
		mainCamera.transform.position = transformDefault.position;
		mainCamera.transform.rotation = transformDefault.rotation;
	}
}
