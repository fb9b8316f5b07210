/*
 * Holds the platform's directory separator as a string, for joining paths.
 */
using System.IO;

namespace Mivolin.Integ.Common.IO
{
    public static class Dir
    {
        public static readonly string Sep = Path.DirectorySeparatorChar.ToString();
    }
}
