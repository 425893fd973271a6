namespace Mars.quariVia.Core.Services
{
	public interface IHelpService
	{
		/// <summary>
		/// Report of the program, the system and the end of the log
		/// </summary>
		ErrorReport CreateErrorReport();

		/// <summary>
		/// Sends the error report to the maker
		/// </summary>
		void SendErrorReport();
	}
}
