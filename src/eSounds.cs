/// <summary>
/// Sounds played through SoundManager; each name is also the clip's path under Resources/Sound.
/// </summary>
public enum eSounds
{
    NONE,
    Click,
    Music,
    Paper,
    ui_start
}
