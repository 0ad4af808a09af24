/// <summary>
/// Has no members; deriving types bring all their own state.
/// </summary>
public class ResourceNodeBase
{
}
