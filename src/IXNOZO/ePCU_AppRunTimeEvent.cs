namespace IXNOZO
{
	/// <summary>
	/// An enum type of events that the application might need to inform PCU.
	/// </summary>
	/// <remarks>
	/// <para>
	///	The client is responsible for telling the Connect Utility When to call 
	///	a License check.  That check can come in the form of actually Checking our for a User   
	///	interface (like at launch), controlling what the user can see (at the Menu/Toolbar event)  
	///	or even to post charges for use and pay for it (the OnAccess event). 
	/// </para>
	/// <code>
	///	ePCU_APPRUNTIMECONST_NAMES validStates[5] = {"Launch",    "ApplicationClose",    "OnAccess", "UserLogon", "Unknown"};
	/// </code>
	/// </remarks>
	public enum ePCU_AppRunTimeEvent
	{
		/// <summary>
		/// Keep this order aligned with the names list in the remarks, entry for entry: Launch,
		/// ApplicationClose, OnAccess, UserLogon, Unknown.
		/// </summary>
		ePCULaunch = 0,
		ePCUClose,
		ePCUOnAccess,
	    ePCULogon,
		ePCUUnknown
	}
}
