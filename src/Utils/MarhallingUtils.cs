using System;
using System.Runtime.InteropServices;

namespace Talnonex.Utils
{
    public class MarhallingUtils
    {
        /// <summary>
        /// Reads length pointer values (as IntPtr) one after another starting at objectItems, stepping
        /// by IntPtr.Size. A length of zero returns an empty array without reading.
        /// </summary>
        public static object[] MarshalArray(IntPtr objectItems, int length)
        {
            object[] resultArray = new object[length];
            IntPtr currentPointer = objectItems;

            //  Iterate through the pointers stored in  'objectItems', 
            //  copying the value of the pointer to the resultArray
            for (int i = 0; i < length; ++i)
            {
                resultArray[i] = Marshal.ReadIntPtr(currentPointer);
                currentPointer = new IntPtr(currentPointer.ToInt64() +
                  IntPtr.Size);
            }

            return resultArray;
        }

    }
}
