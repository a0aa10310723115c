namespace IXNOZO
{
	/// <summary>
	/// An enum type of the schedule type used by the Connect Utility .
	/// </summary>
	public enum ePCU_SCHEDULE_TYPE
	{
		/// PCU should be started every launch
		ePCU_SCHEDULE_EVERYnnLAUNCHES	= 0,
		/// PCU should be started every day
		ePCU_SCHEDULE_EVERYnnDAYS		= 1,
		/// PCU is not started on a schedule
		ePCU_SCHEDULE_NONE			= 2,
		///  PCU should be started every launch at close
		ePCU_SCHEDULE_EVERYnnLAUNCHESATCLOSE = 3,
		/// PCU should be started every day at close
		ePCU_SCHEDULE_EVERYnnDAYSATCLOSE = 4,
		/// PCU should be started every suite launch
		ePCU_SCHEDULE_EVERYnnSUITE_LAUNCHES = 5,
		/// PCU should be started every suite launchat at close
		ePCU_SCHEDULE_EVERYnnSUITE_LAUNCHESATCLOSE = 6,
		/// PCU is on every time we access the other appps, i.e. Job submit, file open, file write.
		ePCU_SCHEDULE_EVERYACCESS = 7
	};
}
