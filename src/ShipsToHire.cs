/// <summary>
/// A ship a port offers for sea travel, as read from WorldSim/seaTravel.json.
/// </summary>
public class ShipsToHire
{
}
