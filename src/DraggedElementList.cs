using System.Collections.Generic;

namespace Connect
{
    //************************************************************************
    internal class DraggedElementList : List<object>
    {
        //********************************************************************
        public DraggedElementList()
            : base()
        {

        }
    }
}
