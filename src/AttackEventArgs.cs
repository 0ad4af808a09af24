using System;

/// <summary>
/// Sent with a unit's attack and destruction events.
/// </summary>
public class AttackEventArgs : EventArgs
{
}
