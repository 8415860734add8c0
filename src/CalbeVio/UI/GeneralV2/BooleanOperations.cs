/*
 * Serializable boolean combinators: And or Or.
 */
namespace CalbeVio.UI.GeneralV2
{
	[System.Serializable]
	public enum BooleanOperations
	{
		And,
		Or
	}
}
