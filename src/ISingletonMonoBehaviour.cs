/// <summary>
/// Internal contract with one read-only isSingletonObject flag.
/// </summary>
internal interface ISingletonMonoBehaviour
{
	bool isSingletonObject
	{
		get;
	}
}
