/*
 * Splits a line into values, where a value is a double-quoted string, a number or a run of letters
 * and digits, skipping other characters in between. The static methods take the position by
 * reference and move it past each value read; an instance wraps a string and its own Index so
 * repeated ReadNextValue calls walk through it, and ReadAllValues collects the values of a whole
 * line.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GallaVia
{
    public class StringReader
    {
        public string BaseString;
        public int Index;

        public StringReader(string baseString, int startIndex = 0)
        {
            BaseString = baseString ?? throw new ArgumentNullException("baseString");
            Index = startIndex;
        }

        public bool HasNextValue() => HasNextValue(BaseString, Index);
        /// <summary>
        /// True when a letter or digit remains at or after index; the index itself is not moved.
        /// </summary>
        public static bool HasNextValue(string line, int index)
        {
            for (; index < line.Length; index++)
            {
                if(Char.IsLetterOrDigit(line[index]))
                    return true;
            }
            return false;
        }

        public string ReadNextValue() => ReadNextValue(BaseString, ref Index);
        public static string ReadNextValue(string line, ref int index)
        {
            while (index < line.Length)
            {
                // Looking for a String
                if (line[index].Equals('"'))
                {
                    // Also include the closing ""
                    int end = line.IndexOf('"', index + 1);
                    // For "ab" c the result is ab without its quotes and index stops on the space
                    // after the closing quote.
                    if (end > index)
                    {
                        string str =  line.Substring(index + 1, end - index - 1);
                        index = end + 1;
                        return str;
                    }
                    else
                    {
                        // If there isn't a closing ", build to the end of the line
                        var str = line.Substring(index + 1);
                        index = line.Length;
                        return str;
                    }
                }
                // Looking for a Number (aswell as a negative sign)
                else if (Char.IsDigit(line[index]) || ((line[index] == '-' || line[index] == '.') && index + 1 < line.Length && Char.IsDigit(line[index + 1])))
                {
                    // A number may start with a digit, or with '-' or '.' followed by a digit, and
                    // continues over digits, '.', 'E' and '-', so in x=-3.5E-2, the second value
                    // read is -3.5E-2.
                    StringBuilder str = new StringBuilder();
                    while (index < line.Length && (Char.IsDigit(line[index])
                        || (line[index] == '.' || line[index] == 'E' || line[index] == '-')))
                        str.Append(line[index++]);
                    return str.ToString();
                }
                // Looking for a word
                else if (Char.IsLetter(line[index]))
                {
                    StringBuilder str = new StringBuilder();
                    while (index < line.Length && Char.IsLetterOrDigit(line[index]))
                        str.Append(line[index++]);
                    return str.ToString();
                }

                // A character that starts no value is skipped; reaching the end returns an empty
                // string with index at the end of the line.
                index++;
            }

            return "";
        }

        public static List<string> ReadAllValues(string line)
        {
            int i = 0;

            List<string> result = new List<string>();

            while (HasNextValue(line, i))
                result.Add(ReadNextValue(line, ref i));

            return result;
        }
    }

    public static class StringReaderExtensions
    {
        /// <summary>
        /// Takes index by value, so the caller's position is not advanced.
        /// </summary>
        public static string ReadNextValue(this string line, int index) => StringReader.ReadNextValue(line, ref index);
        public static string ReadNextValue(this string line, ref int index) => StringReader.ReadNextValue(line, ref index);
    }
}
