// Stand-in for the MultiOne Utility library: assembly location and string helpers.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Utility
{
    public static class AssemblyInfo
    {
        /// <summary>
        /// The file location of the library that calls this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAssemblyLocation()
        {
            return Assembly.GetCallingAssembly().Location;
        }
    }

    public static class StringExtensions
    {
        /// <summary>
        /// True when the text names a file path this system accepts.
        /// </summary>
        public static bool IsValidFilePath(this string path)
        {
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            try
            {
                return !string.IsNullOrEmpty(Path.GetFileName(Path.GetFullPath(path)));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string ToUpperFirstLetter(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);
        }
    }
}
