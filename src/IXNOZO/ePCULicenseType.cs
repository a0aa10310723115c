namespace IXNOZO
{
	/// <summary>
	/// Defines all kinds of license types used in the license system.
	/// </summary>
    public enum ePCULicenseType
	{
		/// corporate (networked or stand-alone) license for commerical use
		eCorporate	= 0,
		
		/// retail license (stand-alone) license for commercial use
		eRetail,
	
		/// Education (stand-alone or networked) license for educational use
		eEducation,

		/// Upgrade version 
		eUpgrade,

        /// retail licenser for not to be resale purpose
        eNotForResale,

		/// bundled with OEM software
		eBundleOEM,

        /// bundled with OEM software
        eOEM = eBundleOEM,

		/// Rental license for limited time  usage
		eRental,

		/// marker to indicate start of PCU types
		ePCUTrialStart,
		
		/// obsolete, same as ePCU_TRIALEND
		eTryBeforeYouBuy,

		/// Trial license (stand-alone) license for limited time usage
		eTrial = eTryBeforeYouBuy,	

		/// Trial license (stand-alone) license for limited time usage
		eTryAndDie,

		/// Trial license (stand-alone) license given to a registered user.
		eTrialExtension,

		/// market to indicate end of PCU types
		ePCUTrialEnd,
	
		/// Invalid license 
		eInvalidType,

		/// Subscription (membership) license
		ePCUSubscription
	}
}
