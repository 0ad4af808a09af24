using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// One content element read by XmlSerializer. A Palette or OldAge value that is not a valid int or
/// bool makes deserialization fail.
/// </summary>
[XmlRootAttribute(ElementName = "content")]
public class XmlPortraitContent
{
    [XmlAttribute(AttributeName = "id")]
    public string Id { get; set; }

    [XmlAttribute(AttributeName = "face")]
    public string Face { get; set; }

    [XmlAttribute(AttributeName = "img")]
    public string Img { get; set; }

    [XmlAttribute(AttributeName = "label")]
    public string Label { get; set; }

    [XmlAttribute(AttributeName = "palette")]
    public int Palette { get; set; }

    [XmlAttribute(AttributeName = "oldAge")]
    public bool OldAge { get; set; }
    
    /// <summary>
    /// Set by the loader from the image file; not part of the XML.
    /// </summary>
    [XmlIgnore]
    public Sprite SpriteImage;
}
