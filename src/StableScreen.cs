/// <summary>
/// A guild hall screen that shows or hides by switching its game object.
/// </summary>
public class StableScreen : BaseGuildHallUiScreen
{
    public override void OnChangeVisibility(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
