/*
 * Holds the CrosstalesSettings and connects them to the TextHandler singleton, which Init
 * registers this object with.
 */
using CalbeVio.Text.Crosstales;

namespace CalbeVio.Text
{
	public class TextSettings
	{
		public CrosstalesSettings CrosstalesSettings { get; protected set; }

		protected bool Initialized;

		public TextSettings(CrosstalesSettings crosstalesSettings)
		{
			if(Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "ctor");
			}

			CrosstalesSettings = crosstalesSettings;
		}

		/// <summary>
		/// The Initialized flag makes repeated Init calls on one instance do nothing, so it
		/// registers with the handler once.
		/// </summary>
		public void Init()
		{
			if(!Initialized)
			{
				Initialized = true;
				
				GetText().RegisterSettings(this);
			}
		}

		public TextHandler GetText()
		{
			return TextHandler.Instance;
		}
	}
}
