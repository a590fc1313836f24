/*
 * Exception with a fixed message saying that the project is in use.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
	public class ProjectInUseException : Exception
	{
		public ProjectInUseException() : base("The project is in use.")
		{
		}
	}
}
