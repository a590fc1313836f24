/*
 * Repeat units numbered 1 to 4; Unknown is 0, the value of an unset field.
 */
namespace LORVORIX.MPE.Domain {

	public enum RepeatType {
		Unknown = 0,
		Days = 1,
		Weeks = 2,
		Months = 3,
		Years = 4
	}

}
