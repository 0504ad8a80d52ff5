/// <summary>
/// What PlayerInput asks of an input system; PlayerInput_REWIRED answers it through Rewired.
/// </summary>
public interface IPlayerInputWrapper
{
    bool GetButtonDown(InputButton button);
    bool GetButtonUp(InputButton button);
    bool GetButton(InputButton button);
    InputState GetButtonState(InputButton button);
    float GetAxis(InputAxis axis);
}
