/*
 * Copies the keyword into both title meshes and passes the about text through Stringy.Wrap with
 * 26.
 */
using UnityEngine;

public class SlotsCustomizer : AppCustomizer
{
	// 3D specific
	public TextMesh titleMesh;
	public TextMesh titleShadow;
	public TextMesh about;
	public GameObject guiCam;
	
	public override void SetKeyword(string val){
		base.SetKeyword(val);
		// 3D specific
		titleMesh.text = val;
		titleShadow.text = val;
	}
	
	public override void SetAboutText(string val){
		base.SetAboutText(val);
		// 3D specific
      about.text = Stringy.Wrap(val, 26);
	}

    public override void PreScreenshot1()
    {
        // Hides the GUI camera before the base screenshot setup runs; ResetForBuild shows it again
        // before its own base call.
        guiCam.SetActive(false);
        base.PreScreenshot1();
    }

    public override void ResetForBuild()
    {
        guiCam.SetActive(true);
        base.ResetForBuild();
    }

}
