/// <summary>
/// Whether the new-player guide is still running.
/// </summary>
public enum GuideState
{
    UnFinished,
    Finished,
}
