/// <summary>
/// Consumable kinds; the members are lowercase, so their text form is lowercase.
/// </summary>
public enum ConsumableTypeEnum { potion, supplies, elixir }
