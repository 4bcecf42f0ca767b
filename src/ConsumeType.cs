/// <summary>
/// What a price is paid in. Gold, Diamond and Energy are also their item ids, and the config stores
/// these numbers; the names are sprite names.
/// </summary>
public enum ConsumeType
{
    Gold = 40001,
    Diamond = 40002,
    Energy = 40003,
    RMB,
    Power,
    /// <summary>
    /// Another name for Gold: the mecha screen compares gold prices with Coin.
    /// </summary>
    Coin = Gold,
}
