/*
 * Holds the names of three bad-word resources, one each for left-to-right text, right-to-left text
 * and global use, set once at construction.
 */
namespace CalbeVio.Text.Crosstales
{
	public class CrosstalesSettings
	{
		public CrosstalesSettings(string badWordResourceLTR, string badWordResourceRTL, string badWordResourceGlobal)
		{
			BadWordResourceLTR = badWordResourceLTR;
			BadWordResourceRTL = badWordResourceRTL;
			BadWordResourceGlobal = badWordResourceGlobal;
		}

		public string BadWordResourceLTR {get; protected set;}
		public string BadWordResourceRTL {get; protected set;}
		public string BadWordResourceGlobal {get; protected set;}
	}
}
