/// <summary>
/// Pairs a trade-good effect kind with its numeric value.
/// </summary>
public class WorldEventEffectOnTradeGoods
{
	public WorldEventEffectOnTradeGoodsEnum EffectId;
	public float Value;
}
