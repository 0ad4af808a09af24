/*
 * One XML category element. Its id attribute names the portrait layer, and each content child
 * element becomes an entry in Content with no wrapping element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRootAttribute(ElementName = "category")]
public class XmlPortraitContentCategoryType
{
    [XmlElementAttribute(ElementName = "content")]
    public List<XmlPortraitContent> Content { get; set; }

    [XmlAttribute(AttributeName = "id")]
    public PortraitLayerEnum Id { get; set; }
}
