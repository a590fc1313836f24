/*
 * Exception type with a fixed message and no extra data.
 */
using System;

namespace LORVORIX.MPE.DataMapper {

	public class UnknownRepeatTypeException : Exception {

		public UnknownRepeatTypeException() : base("Unknown repeat type.") {
		}

	}

}
