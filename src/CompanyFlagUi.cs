/*
 * Replaces the flag background and sigil images with the art chosen by the flag and sigil ids
 * stored in the difficulty options.
 */
using UnityEngine;

public class CompanyFlagUi : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Image FlagBG;
    [SerializeField] private UnityEngine.UI.Image Sigil;

    public void Awake()
    {
        FlagBG.overrideSprite = GlobalPrefabs.Instance.CompanyFlagBG[SystemsManager.Instance.DifficultyOptions.FlagBGId].Art;
        Sigil.overrideSprite = GlobalPrefabs.Instance.CompanySigil[SystemsManager.Instance.DifficultyOptions.SigilId].Art;
    }
}
