/// <summary>
/// One effect of a world event on the region's trade goods, with its amount.
/// </summary>
public class WorldEventEffectOnTradeGoods
{
	public WorldEventEffectOnTradeGoodsEnum EffectId;
	public float Value;
}
