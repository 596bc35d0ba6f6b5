/*
 * Routes mouse presses through a raycast from the GUI camera. A hit is matched by collider name to
 * toggle the About pane, set the slot machine's score to 10, or close the incentivized pane. A
 * press that hits nothing is forwarded to SlotMachineProgram.singleton.Click, but only when no
 * pane is open and input is not locked. A hit on any other collider is consumed with no effect.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
	public SlotMachineProgram slotMachine;

	public Camera guiCam;

	public GameObject aboutPane;

	public TextMesh aboutButtonText;

	public GameObject aboutButton;

	public GameObject incentivizedPane;

	public bool isIncentivizedPaneOpen;

	private bool isAboutOpen;

	private void Awake()
	{
		aboutPane.SetActive(false);
		incentivizedPane.SetActive(false);
	}

	private void Update()
	{
		if (!Input.GetMouseButtonDown(0))
		{
			return;
		}
		Ray ray = guiCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo))
		{
			if (hitInfo.collider.name == "AboutButton")
			{
				if (isAboutOpen)
				{
					CloseAbout();
				}
				else
				{
					OpenAbout();
				}
			}
			if (hitInfo.collider.name == "CLEARBUTTON")
			{
				slotMachine.SetScore(10);
			}
			if (hitInfo.collider.name == "IncentivizedPanel")
			{
				CloseIncentivizedPanel();
			}
		}
		else if (!isAboutOpen && !isIncentivizedPaneOpen && !SlotMachineProgram.singleton.inputLocked)
		{
			SlotMachineProgram.singleton.Click();
		}
	}

	private void OpenAbout()
	{
		aboutPane.SetActive(true);
		aboutPane.transform.position = new Vector3(-9.971435f, aboutPane.transform.position.y, aboutPane.transform.position.z);
		isAboutOpen = true;
		aboutButtonText.text = "Close";
	}

	private void CloseAbout()
	{
		aboutPane.SetActive(false);
		isAboutOpen = false;
		aboutButtonText.text = "About";
	}

	public void OpenIncentivizedPanel()
	{
		isIncentivizedPaneOpen = true;
		incentivizedPane.SetActive(true);
		incentivizedPane.transform.position = new Vector3(-10f, incentivizedPane.transform.position.y, incentivizedPane.transform.position.z);
		aboutButton.SetActive(false);
	}

	public void CloseIncentivizedPanel()
	{
		isIncentivizedPaneOpen = false;
		incentivizedPane.SetActive(false);
		// Closing the pane is what calls DoIncentivizedScore, so every close runs it, including
		// one from a click on the panel itself.
		slotMachine.DoIncentivizedScore();
		aboutButton.SetActive(true);
	}
}
