/*
 * Maps a level exported as JSON to classes for Newtonsoft.Json. The level holds size, offset, a
 * version string, string-valued metadata and an array of layers. Each layer has grid geometry plus
 * either placed entities or a tileset with tile data. Each entity carries a position, an origin
 * and optional flags. Every number is read as a long.
 */
using Newtonsoft.Json;

public class TioLevelJson
{
    [JsonProperty("ogmoVersion")]
    public string OgmoVersion { get; set; }

    [JsonProperty("width")]
    public long Width { get; set; }

    [JsonProperty("height")]
    public long Height { get; set; }

    [JsonProperty("offsetX")]
    public long OffsetX { get; set; }

    [JsonProperty("offsetY")]
    public long OffsetY { get; set; }

    [JsonProperty("values")]
    public TioLevelJsonValues Values { get; set; }

    /// <summary>
    /// This is an array, so a null or missing key leaves Layers null rather than empty.
    /// </summary>
    [JsonProperty("layers")]
    public Layer[] Layers { get; set; }
}

public class Layer
{
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("offsetX")]
    public long OffsetX { get; set; }

    [JsonProperty("offsetY")]
    public long OffsetY { get; set; }

    [JsonProperty("gridCellWidth")]
    public long GridCellWidth { get; set; }

    [JsonProperty("gridCellHeight")]
    public long GridCellHeight { get; set; }

    [JsonProperty("gridCellsX")]
    public long GridCellsX { get; set; }

    [JsonProperty("gridCellsY")]
    public long GridCellsY { get; set; }

    /// <summary>
    /// Entity layers and tile layers fill different members. Missing or null values leave the
    /// others null, and Ignore also omits them when serializing.
    /// </summary>
    [JsonProperty("entities", NullValueHandling = NullValueHandling.Ignore)]
    public Entity[] Entities { get; set; }

    [JsonProperty("tileset", NullValueHandling = NullValueHandling.Ignore)]
    public string Tileset { get; set; }

    [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
    public long[] Data { get; set; }

    [JsonProperty("exportMode", NullValueHandling = NullValueHandling.Ignore)]
    public long? ExportMode { get; set; }

    [JsonProperty("arrayMode", NullValueHandling = NullValueHandling.Ignore)]
    public long? ArrayMode { get; set; }
}

public class Entity
{
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("x")]
    public long X { get; set; }

    [JsonProperty("y")]
    public long Y { get; set; }

    [JsonProperty("originX")]
    public long OriginX { get; set; }

    [JsonProperty("originY")]
    public long OriginY { get; set; }

    [JsonProperty("values")]
    public EntityValues Values { get; set; }
}

public class EntityValues
{
    [JsonProperty("ScriptedEventName")]
    public string ScriptedEventName { get; set; }

    [JsonProperty("ScriptedEvent")]
    public string ScriptedEvent { get; set; }

    [JsonProperty("EventClassification")]
    public string EventClassification { get; set; }

    [JsonProperty("Dialogue")]
    public string Dialogue { get; set; }

    /// <summary>
    /// Nullable flags tell an absent value (null) apart from an explicit false.
    /// </summary>
    [JsonProperty("IsGoal", NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsGoal { get; set; }

    /// <summary>
    /// The JSON key is PossibleKey, while the C# property is PossibleKeyLocation.
    /// </summary>
    [JsonProperty("PossibleKey", NullValueHandling = NullValueHandling.Ignore)]
    public bool? PossibleKeyLocation { get; set; }

    [JsonProperty("Blocked", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Blocked { get; set; }

    [JsonProperty("Locked", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Locked { get; set; }
}

/// <summary>
/// Holds level-wide values, all read as strings, including Size and Tags.
/// </summary>
public class TioLevelJsonValues
{
    [JsonProperty("ID")]
    public string Id { get; set; }

    [JsonProperty("Tileset")]
    public string Tileset { get; set; }

    [JsonProperty("Size")]
    public string Size { get; set; }

    [JsonProperty("Tags")]
    public string Tags { get; set; }
}
