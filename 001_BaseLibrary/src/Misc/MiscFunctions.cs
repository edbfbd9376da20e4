/*
 * Swaps two variables of any type through ref parameters via a temporary.
 */
namespace BaseLibrary.Misc
{
    public static class MiscFunctions
    {
        public static void SwapRefs<T>(ref T a, ref T b)
        {
            T t = a;
            a = b;
            b = t;
        }
    }
}
