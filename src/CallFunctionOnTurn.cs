/// <summary>
/// Callback run with a character and a secondary character.
/// </summary>
public delegate void CallFunctionOnTurn(BaseClass character, BaseClass secondaryCharacter);
