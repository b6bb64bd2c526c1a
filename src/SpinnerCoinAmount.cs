/// <summary>
/// Three coin amount tiers, Low to High, valued 0 to 2.
/// </summary>
public enum SpinnerCoinAmount
{
	Low,
	Medium,
	High,
}
