using System;

namespace DradeRio.Lib.Classes
{
    public static class Extentions
    {
        /// <summary> Replaces character at the specified index with newChar. <br />
        /// </summary>
        ///
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required
        ///  arguments are null.</exception>
        ///
        /// <param name="input"> input string. </param>
        /// <param name="index"> zero-based character position of the character to be
        ///  replaced. </param>
        /// <param name="newChar"> a character to replace in input string. </param>
        ///
        /// <returns> The string, with a character at index position replaced with newChar.</returns>
        public static string ReplaceAt(this string input, int index, char newChar)
        {
            if (input == null)
            {
                // Only null is checked; an index outside 0..Length-1 throws
                // IndexOutOfRangeException from the array write.
                throw new ArgumentNullException("input");
            }

            // Strings are immutable, so the replacement is made on a copy and a new string is
            // returned.
            char[] chars = input.ToCharArray();
            chars[index] = newChar;
            return new string(chars);
        }
    }
}
