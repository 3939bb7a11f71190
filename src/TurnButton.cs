/*
 * Turns pointer input on an on-screen button into left or right presses for the current player's
 * InputHandler, and lights its visual while held. The side it sends depends on the button's
 * control and the reverse-controls setting, rechecked when settings change. The handler is looked
 * up when a level loads and cleared on unload, and both steps release the button.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TurnButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler {
    public enum Control {
        Left,
        Right
    }

    public GameObject visual;
    private CanvasGroup visualCG;

    public Control control;

    System.Action pressAction;

    private InputHandler playerInput;

    private bool isPressed = false;

    void Awake() {
        RefreshPressAction();

        visualCG = visual.GetComponent<CanvasGroup>();

        UpdateVisual();

        SubscribeEvents();
    }

    void OnDestroy() {
        UnsubscribeEvents();
    }

    void SubscribeEvents() {
        PlayerData.Event_PlayerData_SettingsChanged += RefreshPressAction;

        RenderRigManager.Event_RenderRigManager_NewLevel += OnRefreshRacingUI ;
        RenderRigManager.Event_RenderRigManager_UnloadingLevel += Reset;
    }

    void UnsubscribeEvents() {
        PlayerData.Event_PlayerData_SettingsChanged -= RefreshPressAction;

        RenderRigManager.Event_RenderRigManager_NewLevel -= OnRefreshRacingUI ;
        RenderRigManager.Event_RenderRigManager_UnloadingLevel -= Reset;
    }

    void RefreshPressAction() {
        bool reverseControls = PlayerData.instance.GetSettings().reverseControls;

        // Parsed as (control == Left) == !reverseControls: Left unreversed gives true == true and
        // Right reversed gives false == false, so both send left; the other two cases send right.
        if(control == Control.Left == !reverseControls) {
            pressAction = SendLeftPressed;
        }
        else {
            pressAction = SendRightPressed;
        }
    }

    void OnRefreshRacingUI() {
        playerInput = GameManager.instance.player.GetComponent<InputHandler>();
        OnClick(false);
    }   

    void Reset() {
        playerInput = null;
        OnClick(false);
    }

    public void OnClick(bool pressed) {
        isPressed = pressed;

        // Without a level's handler, the pressed state and visual still update but nothing is
        // sent.
        if(playerInput) {
            pressAction();
        }

        UpdateVisual();
    }

    void UpdateVisual() {
        visualCG.alpha = isPressed ? 1 : 0;
    }

    public void OnPointerDown(PointerEventData data) {
        OnClick(true);
    }

    public void OnPointerUp(PointerEventData data) {
        OnClick(false);
    }

    public void OnPointerExit(PointerEventData data) {
        if(isPressed) {
            OnClick(false);
        }
    }

    /// <summary>
    /// Entering the button presses it and exiting releases it, even without a fresh pointer down on
    /// it.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData) {
        if(!isPressed) {
            OnClick(true);
        }
    }

    void SendLeftPressed() {
        playerInput.LeftPressed(isPressed);
    }

    void SendRightPressed() {
        playerInput.RightPressed(isPressed);
    }
}
