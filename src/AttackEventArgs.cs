/*
 * Arguments for attack events; they carry no data of their own.
 */
using System;

public class AttackEventArgs : EventArgs
{
}
