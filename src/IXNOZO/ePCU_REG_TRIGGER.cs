namespace IXNOZO
{
	/// <summary>
	/// An enum type that is used by client (pass-in parameter) indicating 
	/// what feature status is requested.
	/// </summary>
	/// <remarks>
	/// <para>
	///	The client is responsible for telling the Connect Utility When to call 
	///	a License check.  
	/// </para>
	/// <para>
	///	That check can come in the form of actually Checking our for a User   
	///	interface (like at launch), controlling what the user can see (at the Menu/Toolbar event)  
	///	or even to post charges for use and pay for it.
	/// </para>
	/// </remarks>
	public enum ePCU_REG_TRIGGER
	{
		/// <summary>
		/// Zero is the default value of the enum, so a trigger field that is never assigned reads
		/// as DONTCARE. The rest number 1 to 8 in declaration order: ePCU_REG_TRIGGER_SETUP is 1
		/// and ePCU_REG_TRIGGER_MESSAGE_ARCHIVE is 8.
		/// </summary>
		ePCU_REG_TRIGGER_DONTCARE	= 0,
		/// when the authored application is launched for the first time. */
		ePCU_REG_TRIGGER_SETUP,
		/// when the authored application is launched. */
		ePCU_REG_TRIGGER_APPSTARTUP,
		/// ()* when the authored application is launched and anytime the menu is accessed. */
		ePCU_REG_TRIGGER_APPUI_MENU,
		/// when the authored application is launched and anytime the toolbar is accessed. */
		ePCU_REG_TRIGGER_APPUI_TOOLBAR,
		/// when the authored application is launched and anytime a stand-alone button is accessed. */
		ePCU_REG_TRIGGER_APPUI_OTHER,
		/// when the authored application is launched and anytime a stand-alone button is accessed. */
		ePCU_REG_TRIGGER_OTHER,
		/// when the message center window gets opened. */
		ePCU_REG_TRIGGER_MESSAGE_CENTER,
		/// when the "Archived Messages" list is refreshed. */
		ePCU_REG_TRIGGER_MESSAGE_ARCHIVE
	}
}
