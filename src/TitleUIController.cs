/*
 * Title screen view that hides its buttons and plays the Intro animation on start, then on Trigger
 * reveals the buttons and asks the text box to show. Each button callback does nothing unless the
 * view is active, then forwards to GameManager.
 */
using UnityEngine;
using CUL;
using CUL.UI;

public class TitleUIController : UIViewController {
    public GameObject buttons;
    public Animator anim;

    public TextBoxController textBoxController;

    void Start() {
        buttons.SetActive(false);

        anim.enabled = true;
        anim.Play("Intro");
    }

    public void Trigger() {
        buttons.SetActive(true);
        textBoxController.Show();
    }

    public void StartGameCallback() {
        if(!IsActive)
            return;

        GameManager.instance.StartGameCallback();
    }

    public void SettingsCallback() {
        if(!IsActive)
            return;

        GameManager.instance.RequestSettingsUICallback();
    }

    public void CreditsCallback() {
        if(!IsActive)
            return;

        GameManager.instance.RequestCreditsUICallback();
    }

    public void ExitCallback() {
        if(!IsActive)
            return;

        // On Android the activity is moved to the background instead of quitting; other platforms
        // take no action here.
        if(Application.platform == RuntimePlatform.Android) {
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call<bool>("moveTaskToBack", true);
        }
    }
}
