/*
 * Declares four NullbeastPrime subtypes that differ from it only by the string they return from
 * VariantOfSameTypeName, keeping everything else they inherit.
 */
using UnityEngine;

public class DiseasedNullbeast : NullbeastPrime
{
    public override string VariantOfSameTypeName { get { return "DiseasedNullbeast"; } }
}

public class CorruptedNullbeast : NullbeastPrime
{
    public override string VariantOfSameTypeName { get { return "CorruptedNullbeast"; } }
}

public class NullbeastStalker : NullbeastPrime
{
    public override string VariantOfSameTypeName { get { return "NullbeastStalker"; } }
}

public class NullbeastDisrupter : NullbeastPrime
{
    public override string VariantOfSameTypeName { get { return "NullbeastDisrupter"; } }
}
