namespace IXNOZO
{
	/// <summary>
	/// An enum type that is returned by iPCU_Status
	/// </summary>
	public enum ePCUStatus
	{
		/// <summary>
		/// Later members count up from zero by position: ePCU_NonDefined is 0, ePCU_NotActivated 1,
		/// ePCU_InvalidData 5.
		/// </summary>
		ePCUError = -1,
		/// This application does not include activation using the licensing system. Status is ignored.
		ePCU_NonDefined,
		/// There is no valid key in this account
		ePCU_NotActivated,
		/// Application has key, that has not yet expired or been activated.
		ePCU_NotExpired,
		/// Application has key, that has already expired and cannot be activated.
		ePCU_Expired ,
		/// Application has previously activated key (so, is by definition not customer or retail edition).
		ePCU_Activated ,
		/// Invalid Data detected.
		ePCU_InvalidData
	}
}
