/*
 * Implements IDAM by passing each call's arguments unchanged to a member of MessagingSystem.ML5
 * and turning the integer result into an ePCU_FUNCTIONS_RETURN through
 * MessagingSystem.intToPCURtn. The class keeps no state of its own, so each call works on whatever
 * MessagingSystem.ML5 holds at that moment. The search and asset methods receive their XML as a
 * plain object and cast it to the MSXML2 document interface that their signatures promise.
 */
namespace IXNOZO
{
    public class CDam : IDAM
    {
        #region Pusiness Logics
        //=============================================================================
        //  <<<============================ CDam ===========================>>>
        //-----------------------------------------------------------------------------
        //   This Class is the DAM. In this class, the functions of DAM are wrapped 
        //  up as the major APIs.
        //-----------------------------------------------------------------------------

        //  Major API (export)   
        //-----------------------------------------------------------------------------
        // 1. GetCategoryXML:  (Save in bstrXMLBuffer)
        // 2. Search
        // 3. DownloadFile
        //-----------------------------------------------------------------------------
        #endregion
        #region Methods


        public ePCU_FUNCTIONS_RETURN GetCategoryXML(
            out string        szBuffer , 
            out int n
            )
        { 
                return MessagingSystem.intToPCURtn(
                    MessagingSystem.ML5.F1(out         szBuffer 
                , out      n 
                ));
        }

        public ePCU_FUNCTIONS_RETURN Search (
            string               search ,
            int    eSortOrder, 
            int    ePCUExclude, 
            string entitlement, 
            int nStartIndex, 
            int nCount ,
            out int nTotalcount , 
            out MSXML2.IXMLDOMDocument2       assets
            )
        { 

            object assetObject;
            // The result code is held in e rather than returned at once, so that the out object
            // can be cast and assigned before the status is handed back.
            int e = MessagingSystem.ML5.F2
                ( search , eSortOrder, ePCUExclude, entitlement 
                , nStartIndex, nCount        , out nTotalcount , out        assetObject
                )        ;
            // An object that is not an IXMLDOMDocument2 throws InvalidCastException here, before
            // any status is returned, while a null object passes through as a null document.
            assets = (MSXML2.IXMLDOMDocument2)assetObject;
            return MessagingSystem.intToPCURtn(        e);
        }

        public ePCU_FUNCTIONS_RETURN SearchCategoryNode(
            string        categoryNodePath , 
            int    eSortOrder, 
            string entitlement, 
            int nStartIndex, 
            int nCount ,
            out int nTotalcount , 
            out MSXML2.IXMLDOMDocument2       assets )
        {


            object assetObject;
            int e = MessagingSystem.ML5.F3
                (categoryNodePath  , eSortOrder, entitlement, nStartIndex, nCount , out nTotalcount ,out assetObject);
            // The same cast rule as Search applies: a wrong object type throws here, and null
            // becomes a null assets document.
            assets = (MSXML2.IXMLDOMDocument2)assetObject;
            return MessagingSystem.intToPCURtn(e);
        }


        public ePCU_FUNCTIONS_RETURN DownloadFile(string fileURL , bool bSilent , string strDestinationPath, bool bAsync)
        { 
                return MessagingSystem.intToPCURtn(
                    MessagingSystem.ML5.F4       (fileURL , 
                    bSilent 
                , strDestinationPath, bAsync
                ));
        }

        /// <summary>
        /// All URLs arrive as one string, filesURLList, and are forwarded as is, so any splitting
        /// of that list is left to the callee.
        /// </summary>
        public ePCU_FUNCTIONS_RETURN DownloadFiles( string filesURLList , bool bSilent , string strDestinationPath, bool bAsync)
        { 
                return MessagingSystem.intToPCURtn(
                    MessagingSystem.ML5.F5(
                 filesURLList      ,      bSilent 
                , strDestinationPath, bAsync
                ));
        }


        public ePCU_FUNCTIONS_RETURN GetAssetData(string assetId, out MSXML2.IXMLDOMDocument asset )
        {
            object assetObject;
            int e = MessagingSystem.ML5.F6       (
        assetId  
                , out assetObject
                );
            // This casts to IXMLDOMDocument, not IXMLDOMDocument2 as in the search methods, so the
            // two kinds of result differ in interface.
            asset = (MSXML2.IXMLDOMDocument)assetObject;
            return MessagingSystem.intToPCURtn(e);
        }


        /// <summary>
        /// Release passes back no status, so the caller cannot see whether the forwarded call
        /// succeeded.
        /// </summary>
        public void Release(bool bNoUse ) { 
                 MessagingSystem.ML5.F7(bNoUse)      ; 
        }
        #endregion
    }
}
