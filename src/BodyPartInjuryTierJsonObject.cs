/*
 * Carries one injury tier's data as plain fields, which BodyPartInjuryTier reads through its
 * properties; the second constructor copies another instance field by field.
 */
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

public class BodyPartInjuryTierJsonObject
{
    public string Name;
    public BodyPartLocationEnum TypeEnum;
    public InjuryLocationCategory CategoryEnum;
    public int InjuryTier;
    public string InjuryLabel;
    public string Description;
    public string[] Debuffs;
    /// <summary>
    /// BodyPartInjuryTier copies this into DaysUntilInjuryWorsens, where -1 means the injury never
    /// worsens and, while active, heals once its countdown reaches zero.
    /// </summary>
    public int RequireTreatmentBy = -1;
    public int DaysUntilHealed;
    public string NextInjury;
    public string [] TraitsAppliedInstantly;
    public string[] TraitsAppliedIfUntreated;
    public string Category; //Original data kept in JSON
    public BodyPartInjuryTierJsonObject() { }
    public BodyPartInjuryTierJsonObject(BodyPartInjuryTierJsonObject copy)
    {
        Name = copy.Name;
        InjuryTier = copy.InjuryTier;
        InjuryLabel = copy.InjuryLabel;
        Description = copy.Description;
        Debuffs = copy.Debuffs;
        RequireTreatmentBy = copy.RequireTreatmentBy;
        DaysUntilHealed = copy.DaysUntilHealed;
        NextInjury = copy.NextInjury;
        Category = copy.Category;
        CategoryEnum = copy.CategoryEnum;
        TypeEnum = copy.TypeEnum;
        // Both trait arrays are copied into new arrays, unlike Debuffs, and must be non-null or
        // ToArray throws.
        TraitsAppliedInstantly = copy.TraitsAppliedInstantly.ToArray();
        TraitsAppliedIfUntreated = copy.TraitsAppliedIfUntreated.ToArray();
    }
}
