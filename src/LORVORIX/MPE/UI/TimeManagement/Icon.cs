namespace LORVORIX.MPE.UI.TimeManagement
{
	// The images of the main window's image list, by their index.
	public enum Icon
	{
		/// <summary>
		/// Values must match the order in which images are added to that image list.
		/// </summary>
		RECURRING = 0,
		DAILY_VIEW = 1,
		WEEKLY_VIEW = 2,
		RECORDING = 3,
		RECORDING_PAUSED = 4
	}
}
