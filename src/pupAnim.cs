/// <summary>
/// The animation a menu character plays, set per character in PupAnimationMenu.
/// </summary>
public enum pupAnim
{
    IDLE,
    DIVE
}
