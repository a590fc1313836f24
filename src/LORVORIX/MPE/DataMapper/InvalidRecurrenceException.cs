/*
 * Exception with a fixed message; EntryMapper throws it when a recurrence selects no day.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
	public class InvalidRecurrenceException : Exception
	{
		public InvalidRecurrenceException() : base("The recurrence is invalid.")
		{
		}
	}
}
