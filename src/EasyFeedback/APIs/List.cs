/*
 * An empty serializable struct in EasyFeedback.APIs; it holds no fields.
 */
namespace EasyFeedback.APIs
{
	[System.Serializable]
	public struct List
	{
	}
}
