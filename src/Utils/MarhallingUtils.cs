using System;
using System.Runtime.InteropServices;

namespace Talnonex.Utils
{
    public class MarhallingUtils
    {
        /// <summary>
        /// Reads length values one after another starting at objectItems, stepping by each value's
        /// marshaled size. A length of zero returns an empty array without reading.
        /// </summary>
        public static object[] MarshalArray(IntPtr objectItems, int length)
        {
            object[] resultArray = new object[length];
            IntPtr currentPointer = objectItems;

            //  Iterate through the pointers stored in  'objectItems', 
            //  copying the value of the pointer to the resultArray
            for (int i = 0; i < length; ++i)
            {
                object marshalledObject =
                  Marshal.PtrToStructure(currentPointer, typeof(object));
                resultArray[i] = marshalledObject;
                currentPointer = (IntPtr)((int)currentPointer +
                  Marshal.SizeOf(marshalledObject));
            }

            return resultArray;
        }

    }
}
