/// <summary>
/// The four values that IPlayerInputWrapper.GetButtonState returns.
/// </summary>
public enum InputState
{
    DOWN,
    UP,
    PRESSING,
    OFF
}
