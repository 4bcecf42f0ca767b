/// <summary>
/// One level drop read from LevelDefine.LevelDropItem ("id=type:rate|count").
/// </summary>
public class RewardItem
{
    public enum Type
    {
        Item = 1,
        Prop,
    }

    public uint itemID;
    public int count;
    public float rate;
    public Type type;
}
