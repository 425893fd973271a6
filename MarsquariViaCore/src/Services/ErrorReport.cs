/*
 * Holds a finished error report's text and returns it unchanged.
 */
namespace Mars.quariVia.Core.Services
{
	public class ErrorReport
	{
		private readonly string text;

		public ErrorReport(string text)
		{
			this.text = text;
		}

		public string GetTextReport()
		{
			return text;
		}
	}
}
