// Stand-in for the licensing library's MessagingSystem. Licensing always refuses: Init fails, no
// PCU core is created, nobody is signed in. Its content members (ML5) are the content service
// over the local content folder (see ContentService).
using System;
using CrlInterop;

namespace IXNOZO
{
    public class MessagingSystem
    {
        /// <summary>
        /// The content service calls.
        /// </summary>
        public static readonly ContentLink ML5 = new ContentLink();

        /// <summary>
        /// The signed-in session.
        /// </summary>
        public static readonly SessionLink ML2 = new SessionLink();

        public static ePCU_FUNCTIONS_RETURN intToPCURtn(int result)
        {
            return (ePCU_FUNCTIONS_RETURN)result;
        }

        /// <summary>
        /// Starts the licensing system; the stand-in has no licence and refuses.
        /// </summary>
        public bool Init(string options)
        {
            return false;
        }

        public IPCUCore CreatePCU(string modulePath, string unlockDll, string langDir, string dataDll, string regKey, string dtaFile, string mainDtaFile)
        {
            return null;
        }

        public void SetCallback(object callback)
        {
        }

        public ePCU_FUNCTIONS_RETURN VerifyAuthentication(bool silent, bool mandatory, IntPtr hParent)
        {
            return ePCU_FUNCTIONS_RETURN.ePCU_ErrorInvalidLicense;
        }

        public ePCU_FUNCTIONS_RETURN InvokePCU_UI(ePCU_AppRunTimeEvent runTimeEvent, IntPtr hParent)
        {
            return ePCU_FUNCTIONS_RETURN.ePCU_ErrorInvalidLicense;
        }

        public void InvokeSubscription_UI(ePCU_AppRunTimeEvent runTimeEvent, IntPtr hParent)
        {
        }

        public bool IsSubscriptionSignedIn()
        {
            return false;
        }

        public void GetDAMInterface()
        {
        }

        public void Subscription_Signout(object reserved, IntPtr hParent)
        {
        }

        public void PCUHtmlBrowse(string subLicenseId, string url, int height, int width, IntPtr hParent)
        {
        }
    }

    /// <summary>
    /// The content service: category tree (F1, two calls: size, then text), search (F2), browse a
    /// category (F3), download one or many (F4, F5), asset data (F6), release (F7), service root (F8).
    /// </summary>
    public class ContentLink
    {
        private const int Success = (int)ePCU_FUNCTIONS_RETURN.ePCU_SUCCESS;
        private int m_ReportedTreeLength = -1;

        public int F1(out string buffer, out int length)
        {
            buffer = null;
            length = 0;
            string tree = ContentService.CategoryTree();
            if (tree == null)
            {
                return (int)ePCU_FUNCTIONS_RETURN.ePCU_ErrorServiceNotResponding;
            }
            length = tree.Length;
            // The first call reports the size only; the next call for a tree of that size gets the text.
            if (m_ReportedTreeLength != length)
            {
                m_ReportedTreeLength = length;
                return (int)ePCU_FUNCTIONS_RETURN.ePCU_ErrorMoreData;
            }
            m_ReportedTreeLength = -1;
            buffer = tree;
            return Success;
        }

        public int F2(string search, int sortOrder, int exclude, string entitlement, int start, int count, out int total, out object doc)
        {
            return Answer(ContentService.Search(search, start, count, out total), out doc);
        }

        public int F3(string nodePath, int sortOrder, string entitlement, int start, int count, out int total, out object doc)
        {
            return Answer(ContentService.Browse(nodePath, start, count, out total), out doc);
        }

        public int F4(string url, bool silent, string destination, bool async)
        {
            return ContentService.Download(url, destination) ? Success : (int)ePCU_FUNCTIONS_RETURN.ePCU_ErrorFileNotFound;
        }

        public int F5(string urlList, bool silent, string destination, bool async)
        {
            return ContentService.DownloadAll(urlList, destination) ? Success : (int)ePCU_FUNCTIONS_RETURN.ePCU_ErrorFileNotFound;
        }

        public int F6(string assetId, out object doc)
        {
            return Answer(ContentService.Asset(assetId), out doc);
        }

        public void F7(bool noUse)
        {
            m_ReportedTreeLength = -1;
        }

        public string F8()
        {
            return ContentService.Root;
        }

        private static int Answer(string xml, out object doc)
        {
            doc = xml == null ? null : new MSXML2.DOMDocument(xml);
            return xml == null ? (int)ePCU_FUNCTIONS_RETURN.ePCU_ErrorResourceNotFound : Success;
        }
    }

    /// <summary>
    /// The signed-in session: user (F64) and access token (F59); the stand-in never signs in.
    /// </summary>
    public class SessionLink
    {
        public string F64()
        {
            return null;
        }

        public string F59()
        {
            return null;
        }
    }
}
