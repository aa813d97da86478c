/*
 * Pulses the active prompt label and its loading indicator through three scale steps: shrink to
 * 0.98, grow to 1.03 with a small title-screen camera shake, then return to 1. Start chooses the
 * desktop or mobile pair from Overlord's isDesktop flag. The pulse methods need Start to have run
 * first, or goLabel and goLoading are still null.
 */
using UnityEngine;

public class LabelPulsing : MonoBehaviour {
    public GameObject goLabelDesktop;
    public GameObject goLabelMobile;
    public GameObject goLoadingDesktop;
    public GameObject goLoadingMobile;
    GameObject goLabel;
    GameObject goLoading;

    float firstPulseFactor;
    float secondPulseFactor;
    float thirdPulseFactor;
    float labelScale;

	// Use this for initialization
	void Start () {
        // Each factor is multiplied by labelScale, so with labelScale at 1 the second pulse sets
        // localScale to (1.03, 1.03, 1.03).
        firstPulseFactor = .98f;
        secondPulseFactor = 1.03f;
        thirdPulseFactor = 1;
        labelScale = 1;

        //defining which version of label is the active one
        if (!Overlord.Instance.isDesktop)
        {
            goLabel = goLabelMobile;
            goLoading = goLoadingMobile;
        }
        else {
            goLabel = goLabelDesktop;
            goLoading = goLoadingDesktop;
        }
        
    }

    public void DoFirstPulse () {
        // Both objects get the same uniform scale, so the label and the loading text stay in step
        // whichever of them is visible.
        goLabel.transform.localScale = Vector3.one * labelScale * firstPulseFactor;
        goLoading.transform.localScale = Vector3.one * labelScale * firstPulseFactor;
    }

    public void DoSecondPulse() {
        goLabel.transform.localScale = Vector3.one * labelScale * secondPulseFactor;
        goLoading.transform.localScale = Vector3.one * labelScale * secondPulseFactor;
        CameraShake.Instance.Small_Shake_In_Titlescreen();
    }

    public void DoThirdPulse () {
        goLabel.transform.localScale = Vector3.one * labelScale * thirdPulseFactor;
        goLoading.transform.localScale = Vector3.one * labelScale * thirdPulseFactor;
    }
}
