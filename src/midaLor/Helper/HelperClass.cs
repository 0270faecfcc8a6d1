/*
 * Maps a bool to the integer 1 for true and 0 for false.
 */
using System.Web;

namespace midaLor.Helper
{
    public static class HelperClass
    {
        public static int ConvertBooleanToBit(bool input)
        {
            if (input)
                return 1;
            else
                return 0;
        }
    }
}
