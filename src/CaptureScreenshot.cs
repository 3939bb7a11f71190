/*
 * Pressing F12 saves a screenshot at superSample times screen resolution, named with a zero-padded
 * random number like Screenshot0042.png.
 */
using UnityEngine;

public class CaptureScreenshot : MonoBehaviour {
  public int superSample = 4;

  private void Update() {
    if (Input.GetKeyDown(KeyCode.F12)) {
      int screenshotNum = Random.Range(0, 9999);
      string fileName = "Screenshot" + screenshotNum.ToString("0000") + ".png";
      Debug.Log("saving: " + fileName);

      Application.CaptureScreenshot(fileName, superSample);
    }
  }
}
