/*
 * Exception type with a fixed message and no extra data.
 */
using System;

namespace LORVORIX.MPE.DataMapper {

	public class UnsupportedAccountTypeException : Exception {

		public UnsupportedAccountTypeException() : base("This account type is not supported.") {
		}
		
	}

}
