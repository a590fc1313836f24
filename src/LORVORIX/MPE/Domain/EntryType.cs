/*
 * Two entry kinds numbered from 1, so 0 matches neither name.
 */
namespace LORVORIX.MPE.Domain {

	public enum EntryType {
		Scheduled = 1,
		Reported = 2
	}

}
