/// <summary>
/// An action that a combat action waiting for a later turn runs, with its character and the
/// secondary character.
/// </summary>
public delegate void CallFunctionOnTurn(BaseClass character, BaseClass secondaryCharacter);
