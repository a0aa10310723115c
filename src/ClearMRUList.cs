/*
 * Defines a Searchable built with a null base argument and shown through the ClearMRUList resource
 * string.
 */
namespace Connect 
{
    public class ClearMRUList : Searchable
    {
        public ClearMRUList()
            : base(null)
        {
            
        }

        public override string ToString()
        {
            return Connect.Properties.Resources.ClearMRUList;
        }
    }
}
