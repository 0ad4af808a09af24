namespace EasyFeedback.APIs
{
	/// <summary>
	/// A board of the feedback board, read from the board service's JSON by field name.
	/// </summary>
	[System.Serializable]
	public struct Board
	{
		public string id;
		public string name;
	}
}
