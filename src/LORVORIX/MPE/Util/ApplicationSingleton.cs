/*
 * Constructing an instance sets the static name that ApplicationName returns; each new instance
 * replaces it, and it is null before the first.
 */
namespace LORVORIX.MPE.Util
{
	public class ApplicationSingleton
	{
		private static string applicationName;

		public ApplicationSingleton(string applicationName)
		{
			ApplicationSingleton.applicationName = applicationName;
		}

		public static string ApplicationName
		{
			get { return applicationName; }
		}
	}
}
