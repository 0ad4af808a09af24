/*
 * Declares the Seductress variant of Temptress, which changes only its variant name.
 */
using UnityEngine;

public class Seductress : Temptress
{
    public override string VariantOfSameTypeName {
        get {
            return "Seductress";
        }
    }

    public Seductress() : base() {
        
    }
}
