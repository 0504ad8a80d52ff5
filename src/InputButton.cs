/// <summary>
/// The five buttons that IPlayerInputWrapper's button queries take.
/// </summary>
public enum InputButton
{
    USE,
    SWAP,
    JUMP,
    BOMB,
    SCRATCH
}
