/*
 * Builds the application-wide singletons, one per Initialize method, each from the arguments or
 * defaults it is given. Terminate shuts down the database connection and swallows any exception it
 * raises.
 */
using System;
using System.Globalization;

using LORVORIX.MPE.Database;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI
{
	public class GlobalApplication
	{
		private ConnectionSingleton connectionSingleton;
		private CultureInfoSingleton cultureInfoSingleton;

		private VersionSingleton versionSingleton;
		private ApplicationSingleton applicationSingleton;

        private ParamListSingleton paramListSingleton;

		public GlobalApplication()
		{
		}

        public void InitializeVersion(byte[] rpnKey, string keyFileName, bool demoVersion, string versionNumber, string language)
        {
            this.versionSingleton = new VersionSingleton(rpnKey, keyFileName, demoVersion, versionNumber, language);
        }

		public void InitializeDatabase()
		{
			this.connectionSingleton = new ConnectionSingleton();
			this.connectionSingleton.Initialize();
		}

		public void InitializeCulture()
		{
			// The copy keeps the user's overrides of the current culture and makes Monday the
			// first day of the week.
			CultureInfo info = new CultureInfo(CultureInfo.CurrentCulture.LCID, true);
			info.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Monday;
			this.cultureInfoSingleton = new CultureInfoSingleton(info);
		}

		public void InitializeApplication(string applicationName)
		{
			this.applicationSingleton = new ApplicationSingleton(applicationName);
		}

        public void InitializeParamList(ParamList paramList)
        {
            this.paramListSingleton = new ParamListSingleton(paramList);
        }

		public void Terminate()
		{
			try
			{
				// Any exception is ignored, including the one from a connection that was never
				// initialized.
				this.connectionSingleton.Terminate();
			}
            catch
            {
            }
		}
	}
}
