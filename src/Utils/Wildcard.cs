#region Using directives
using System;
#endregion

namespace Talnonex.Utils
{
    // <summary>
    /// A wildcard matcher.
    /// </summary>
    public class Wildcard
    {
        private static char[] Wildcards = new char[] { '*', '?' };

        /// <summary>
        /// Disallow making instances.
        /// </summary>
        private Wildcard() { }

        /// <summary>
        /// Match a string to a pattern.
        /// </summary>
        /// <param name="pattern">The pattern to match.</param>
        /// <param name="s">The string to match against.</param>
        /// <returns>true if the string 's' is matched by the pattern, false otherwise.</returns>
        /// <remarks>
        /// For details on how the matching is done, see:
        /// http://www.duckware.com/blog/archive/2003/09/22/534.aspx
        /// </remarks>
        public static bool Match(string pattern, string s)
        {
            return Match(pattern, s, false);
        }
        /// <summary>
        /// Match a string to a pattern.
        /// </summary>
        /// <param name="pattern">The pattern to match.</param>
        /// <param name="s">The string to match against.</param>
        /// <param name="caseSensitive">if set to <c>true</c> [case sensitive].</param>
        /// <returns>
        /// 	<c>true</c> if the specified pattern match; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>
        /// For details on how the matching is done, see:
        /// http://www.duckware.com/blog/archive/2003/09/22/534.aspx
        /// </remarks>
        public static bool Match(string pattern, string s, bool caseSensitive)
        {
            if (!caseSensitive)
            {
                pattern = pattern.ToLower();
                s = s.ToLower();
            }
            //If pattern only includes chars, no matching, just return whether they
            //are same.
            if (pattern.IndexOfAny(Wildcards) == -1)
                return s == pattern;
            // Compare until first asterisk
            int si = 0, pi = 0;
            while ((si < s.Length) && (pi < pattern.Length) && pattern[pi] != '*')
            {
                if ((pattern[pi] != s[si]) && (pattern[pi] != '?'))
                    return false;
                si++;
                pi++;
            }

            // If we reached the end of the pattern without matching all of s, we match iff we also
            // consumed all of s
            if (pi == pattern.Length)
                return s.Length == pattern.Length;

            int asteriskPos = 0, strPos = 0;
            while (si < s.Length)
            {
                if (pi < pattern.Length && pattern[pi] == '*')
                {
                    if (pi++ >= pattern.Length)
                        return true;
                    asteriskPos = pi;
                    strPos = si + 1;
                }
                else if (pi < pattern.Length && (pattern[pi] == s[si] || pattern[pi] == '?'))
                {
                    si++;
                    pi++;
                }
                else
                {
                    pi = asteriskPos;
                    si = strPos++;
                }
            }

            // Gobble any trailing asterisks
            while (pi < pattern.Length && pattern[pi] == '*')
                pi++;

            return pi < pattern.Length ? false : true;
        }
    }
}
