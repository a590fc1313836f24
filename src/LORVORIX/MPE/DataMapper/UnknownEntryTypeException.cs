/*
 * Exception type with a fixed message and no extra data.
 */
using System;

namespace LORVORIX.MPE.DataMapper {

	public class UnknownEntryTypeException : Exception {

		public UnknownEntryTypeException() : base("Unknown entry type.") {
		}

	}

}
