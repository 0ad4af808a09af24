/*
 * Root of a portrait XML file read with XmlSerializer. It holds id and label attributes, with
 * category elements placed directly under the root and no wrapping list element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRootAttribute(ElementName = "XmlPortraitDoc")]
public class XmlPortraitDoc
{
    [XmlElementAttribute(ElementName = "category")]
    public List<XmlPortraitContentCategoryType> Category { get; set; }

    [XmlAttribute(AttributeName = "id")]
    public string Id { get; set; }

    [XmlAttribute(AttributeName = "label")]
    public string Label { get; set; }
}
