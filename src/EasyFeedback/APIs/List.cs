namespace EasyFeedback.APIs
{
	/// <summary>
	/// A list of the feedback board, read from the board service's JSON by field name.
	/// </summary>
	[System.Serializable]
	public struct List
	{
		public string id;
		public string name;
	}
}
