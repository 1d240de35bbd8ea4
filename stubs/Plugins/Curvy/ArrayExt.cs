// Stand-in of the array extension that ships with the Curvy splines package's DevTools (not its
// source): AddRange returns a new array, the given one followed by the items.
namespace FluffyUnderware.DevTools.Extensions
{
    public static class ArrayExt
    {
        public static T[] AddRange<T>(this T[] c, T[] items)
        {
            T[] result = new T[c.Length + items.Length];
            c.CopyTo(result, 0);
            items.CopyTo(result, c.Length);
            return result;
        }
    }
}
