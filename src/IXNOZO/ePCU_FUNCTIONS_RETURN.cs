namespace IXNOZO
{
	/// <summary>
	/// Defines all return types used by the Connect Utility when calling a function inside pcu.dll.
	/// </summary>
	public enum ePCU_FUNCTIONS_RETURN
	{
	    //from pcu.dll
		/// returned by failed functions where the underlying cause is not known. */
		ePCU_ErrorUnknown =  -1,
		///returned by functions that completely succeed. */
		ePCU_SUCCESS =  0,
		///returned when we couldn't find a desired resource. */
		ePCU_ErrorResourceNotFound,
		///returned when we couldn't find key file. */
		ePCU_ErrorFileNotFound,
		///returned when we data does not match the key file. */
		ePCU_ErrorInBoxFile,
		/// returned if we couldn't decrypt our data file, or if it was mal-formatted. */
		ePCU_ErrorDTAFileProblem,
		/// returned if we couldn't read a resource from the binary. */
		ePCU_ErrorResourceProblem,
		/// returned if the user clicked the 'Close' button. */
		ePCU_ErrorUserCanceled,
		/// returned if the user clicked the 'Already activated' button. */
		ePCU_ErrorAlreadyActivated,
		/// returned when we were unable to decrypt the hash key during a license check. */
		ePCU_ErrorDecryptHash,
		/// returned when we were unable to allocate memory for PCU. */
		ePCU_ErrorAllocateMemory,
		/// an internal error code. */
		ePCU_ErrorEndOfData,
		/// an internal error code that is no longer used. */
		ePCU_ErrorActivationURLError,
		/// an internal error code that is no longer used. */
		ePCU_ErrorActivateFailed,
		/// an internal error code that is no longer used. */
		ePCU_ErrorActivationExceeded,
		/// returned when IXNOZOUtility can't find the appropriate registry key to start PCU. */
		ePCU_ErrorRegkeyDoesnotExist,
		/// returned when we couldn't create our COM object in the registry. */
		ePCU_ErrorCreateDispatch,
		/// returned when the update server is not accessible. The authored application has no data to update */
		ePCU_ErrorAppUpdate,
		/// the license has expired. */
		ePCU_ErrorLicenseExpired,
		/// the trial key has been determined to be corrutped. */
		ePCU_ErrorCorruptTrial,
		/// the license is not valid. */
		ePCU_ErrorInvalidLicense,
		///System permission is required to activate or use the license. */
		ePCU_ErrorNoAdminPermission,
		/// PCU could not re-validate the license.  The customer must reconnect and use the application. */
		ePCU_ErrorCommunicationError,
		/// <summary>
		/// Codes here are numbered by position only. ePCU_ErrorDataInvalid is 22,
		/// ePCU_ErrorSysError 23 and ePCU_ErrorInvalidSerialNumber 24, so moving or inserting a
		/// member above renumbers every code below it.
		/// </summary>
		ePCU_ErrorDataInvalid,	/// License data is invalid */
		ePCU_ErrorSysError,	/// PCU system internal error */
		ePCU_ErrorInvalidSerialNumber,	/// Serial number is invalidLicense data is invalid */
		/// Connect update check succeeded, but no update was necessary. */
		ePCU_Updater_NotYet,
		/// Connect update check succeeded, and a newer update is available. */
		ePCU_Updater_Update, 
		///returned if there's more nodes to be returned */
		ePCU_ErrorMoreData, 
		/// License file creation error */
		ePCU_LICENSEFILE_E_CREATIONFAILURE,
		/// License file unrecoverable error */
		ePCU_LICENSEFILE_E_GENERIC,
		/// License file probably expired */
		ePCU_LICENSEFILE_EXPIRED,
		/// Error: Not a rental license (cannot be rented) */
		ePCU_ERROR_NON_RENTAL,
		/// Error: Not in warning range to return license */
		ePCU_ERROR_NOT_WITHIN_WARNING_DAYS,
		///	Error: No more license to rent */
		ePCU_RRROR_NO_MORE_LICENSE,
		/// <summary>
		/// These four carry no explicit values and take 34 to 37 in declaration order.
		/// ePCU_ErrorServiceNotResponding ends the list at 38. New codes belong after it so
		/// existing numbers stay where they are, since they are the values used when calling into
		/// pcu.dll.
		/// </summary>
		ePCU_ErrorAuthenticationRequired,
		ePCU_ErrorScheduleDowntime,
		ePCU_ErrorServerUnknownError,
		ePCU_ErrorShutdownRequired,
		/// Unable to connect with ServerID 
		ePCU_ErrorServiceNotResponding // check ServerID in PCU.plist
	};
}
