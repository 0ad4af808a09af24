/*
 * Portrait set keyed first by layer and then by a string, where each entry holds its XML content
 * record.
 */
using System.Collections.Generic;
using UnityEngine;

public class PortraitDataObject
{
    public string Label = "";
    
    public string Id = "";
    
    public bool IsCustom = false;
    
    public Dictionary<PortraitLayerEnum, Dictionary<string, XmlPortraitContent>> Images = new Dictionary<PortraitLayerEnum, Dictionary<string, XmlPortraitContent>>();
}
