/// <summary>
/// An object standing on the combat grid. ObstructionType says how much it blocks line of sight
/// through its cell.
/// </summary>
public class TioStageObject : IGridObject
{
	public ObstructionTypeEnum ObstructionType;

	public virtual void Awake()
	{
	}
}
