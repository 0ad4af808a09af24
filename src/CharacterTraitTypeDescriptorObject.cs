/*
 * Pairs a trait type descriptor with its opposing descriptors and its member traits.
 */
using System.Collections.Generic;

public class CharacterTraitTypeDescriptorObject
{
    public CharacterTraitTypeDescriptor Type;
    public List<CharacterTraitTypeDescriptor> InverseTypes;
    public List<CharacterTrait> Traits = new List<CharacterTrait>();
}
