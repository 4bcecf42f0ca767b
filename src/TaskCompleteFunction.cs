/// <summary>
/// How a mission's count takes a new value; parsed by name from MissionDefine.Operation.
/// </summary>
public enum TaskCompleteFunction
{
    Add,
    Overwrite,
    OverTop,
}
