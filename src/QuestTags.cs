public enum QuestTags {
	QUEST_TAG_MAINQUEST, //main questline that progresses the game
	QUEST_TAG_SIDEQUEST, //side quests, not main questline
	QUEST_TAG_ANY_REGION, //will this quest show up in any region

	/// <summary>
	/// COUNT equals the number of tags above it, 3; keep it last.
	/// </summary>
	COUNT
}
