/// <summary>
/// Names three simulation size levels, numbered 0 to 2 from Low up.
/// </summary>
public enum SimSizeEnum
{
	Low,
	Medium,
	High
};
