/*
 * A drop helper that rejects every dropped object, whatever SupportedTypes holds.
 */
namespace Connect
{
    public class InvalidateDropHelper : BasedDropHelper
    {
        public override bool IsValidDataObject(object data)
        {
            return false;
        }
    }
}
