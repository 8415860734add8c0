/// <summary>
/// Says whether an audio sub item is a clip or a nested item.
/// </summary>
public enum AudioSubItemType
{
	Clip,
	Item
}
