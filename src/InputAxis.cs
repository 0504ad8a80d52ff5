/// <summary>
/// The four axes that IPlayerInputWrapper.GetAxis reads.
/// </summary>
public enum InputAxis
{
    MOVEX,
    MOVEY,
    AIMX,
    AIMY
}
