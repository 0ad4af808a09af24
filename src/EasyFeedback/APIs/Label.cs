namespace EasyFeedback.APIs
{
	/// <summary>
	/// A label of the feedback board, read from the board service's JSON by field name.
	/// </summary>
	[System.Serializable]
	public struct Label
	{
		public string id;
		public string name;
	}
}
