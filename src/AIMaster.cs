public static class AIMaster
{
	public static class AILineOfSight
	{
		/// <summary>
		/// An attack that may be made with either a clear or a partly blocked line of sight, so
		/// partial cover at the target counts against it.
		/// </summary>
		public const LineOfSightType EITHER = LineOfSightType.LOS_REQUIRED;
	}
}
