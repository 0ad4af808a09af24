/// <summary>
/// Guild hall screen that shows or hides itself by activating or deactivating its game object.
/// </summary>
public class HospitalScreen : BaseGuildHallUiScreen
{
    public override void OnChangeVisibility(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
