/// <summary>
/// A grid object with an obstruction type and an empty, overridable Awake.
/// </summary>
public class TioStageObject : IGridObject
{
	public ObstructionTypeEnum ObstructionType;

	public virtual void Awake()
	{
	}
}
