/*
 * Exception with a fixed message about a limit of five projects.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
	public class ProjectListLimitReachedException : Exception
	{
		public ProjectListLimitReachedException() : base("The demo version is limited to 5 projects.")
		{
		}
	}
}
