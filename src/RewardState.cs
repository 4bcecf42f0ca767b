/// <summary>
/// State of a reward: not reached yet, claimable, or already claimed.
/// </summary>
public enum RewardState
{
    CannotGet,
    CanGet,
    Claimed,
}
