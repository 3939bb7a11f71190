/// <summary>
/// Three input flags that InputHandler.SetInputState writes together and Racer.controls holds.
/// </summary>
public class ControlState {
	public bool Accelerate;
	public bool Left;
	public bool Right;
}
