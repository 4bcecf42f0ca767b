/// <summary>
/// State of one task row.
/// </summary>
public enum TaskState
{
    Uncompleted,
    Completed,
    Claimed,
}
