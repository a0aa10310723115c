namespace IXNOZO
{
	/// <summary>
	/// An enum type of the status of Featue.
	/// </summary>
	public enum ePCU_FEATURE_STATUS
	{
		/// The feature status in not applicable.
		ePCU_NotApplicable  = -1,
		/// The feature is Enabled.
		ePCU_Enabled,
		///  The feature is disabled.
		ePCU_Disabled,
		///  The feature is hidden.
		ePCU_Hidden
	}
}
