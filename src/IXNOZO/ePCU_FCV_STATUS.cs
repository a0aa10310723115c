using System;
namespace IXNOZO
{
	/// <summary>
	/// An enum type that is returned by iPCU_FeatureControl.
	/// </summary>
	public enum ePCU_FCV_STATUS
	{
		/// end of PCU Enum values, used for marker purposes only. */
		ePCU_QUIT_APP  = -1,
 		/// CMD_PCU_REG_FCV_FULL	/* Full features of the application are available */
		ePCU_FULL_APP  = 0,
 		/// CMD_PCU_REG_FCV_CRIPPLED /* Limited features of the application are available */ ,
		ePCU_CRIPPLED_APP  = 1,
 		/// CMD_PCU_REG_FCV_VIEWER	 /* Only AFTER launch. Import and export are not available */,
		ePCU_VIEWER  = 2,
	}
}
