using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A body outline on a character panel whose regions turn red while the character has an injury
/// there (the torso also for injuries of the thorax and abdomen).
/// </summary>
public class PaperDollUI : MonoBehaviour
{
    [SerializeField] private Image Head;
    [SerializeField] private Image Torso;
    [SerializeField] private Image Arms;
    [SerializeField] private Image Legs;

    private BaseClass mCharacter;

    public void SetCharacter(BaseClass character)
    {
        mCharacter = character;
        UpdateCharacter();
    }

    public void UpdateCharacter()
    {
        if (mCharacter == null)
        {
            return;
        }
        var categories = mCharacter.GetInjuryCategories();
        Paint(Head, categories.Contains(InjuryLocationCategory.head));
        Paint(Torso, categories.Contains(InjuryLocationCategory.torso) || categories.Contains(InjuryLocationCategory.thorax_abdomen));
        Paint(Arms, categories.Contains(InjuryLocationCategory.arm));
        Paint(Legs, categories.Contains(InjuryLocationCategory.leg));
    }

    private static void Paint(Image region, bool injured)
    {
        if (region != null)
        {
            region.color = injured ? Color.red : Color.white;
        }
    }
}
