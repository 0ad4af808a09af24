using UnityEngine;

/// <summary>
/// The value of one input action in one frame, handed to input handlers: a button press reads as
/// true, a direction as a vector (true when it is not zero).
/// </summary>
public class HandledInputObject
{
	private readonly Vector2 mVector;
	private readonly bool mBool;

	public HandledInputObject(bool pressed)
	{
		mBool = pressed;
		mVector = Vector2.zero;
	}

	public HandledInputObject(Vector2 value)
	{
		mVector = value;
		mBool = value != Vector2.zero;
	}

	public bool AsBool
	{
		get { return mBool; }
	}

	public Vector2 AsVector2
	{
		get { return mVector; }
	}
}
