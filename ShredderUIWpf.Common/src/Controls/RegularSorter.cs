/*
 * Orders list items by a named property, placing FolderInfo items ahead of FileInfo items, reading
 * the property by reflection and comparing its values either through IComparable or, for strings,
 * through a natural ordering that treats digit runs as numbers. RegularSorter holds the property
 * name and direction and caches the PropertyInfo lookups across calls. String values go to
 * StringLogicalComparer.Compare, which walks both strings and hands each pair of digit runs to
 * CompareNum. CompareNum uses ScanNumEnd to measure each run and its leading zeros, then moves the
 * caller's indices to the last digit so the main loop resumes after the numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using ShredderUIWpf.Common.Model;
using Ricciolo.Controls;

namespace ShredderUIWpf.Common.Controls
{
    /// <summary>
    /// T is the item type and TE the type of the sorted property; each instance keeps its own
    /// property cache.
    /// </summary>
    public class RegularSorter<T, TE> : IComparer<T>, IComparer
        where TE : IComparable<TE>
    {
        protected string _sortBy;
        protected ListSortDirection _direction;
        /// <summary>
        /// Keyed on runtime type plus property name, so items of different derived types each get
        /// the PropertyInfo that GetProperty returns for their own type.
        /// </summary>
        private Dictionary<Tuple<Type, string>, PropertyInfo> _propertiesCache = new Dictionary<Tuple<Type, string>, PropertyInfo>();

        public RegularSorter(string sortBy, ListSortDirection direction)
        {
            _sortBy = sortBy;
            _direction = direction;
        }

        /// <summary>
        /// The folder/file check runs before any reflection, so a folder compared with a file is
        /// decided without reading the property; every other pairing falls through to the value
        /// comparison.
        /// </summary>
        public virtual int Compare(T x, T y)
        {
            // folders above files
            if (x is FolderInfo)
            {
                if (y is FileInfo)
                    return -1;
            }
            else if (x is FileInfo)
            {
                if (y is FolderInfo)
                    return 1;
            }

            // Both types are looked up because x and y may be different runtime types exposing the
            // property separately.
            Tuple<Type, string> tupX = new Tuple<Type, string>(x.GetType(), _sortBy);
            Tuple<Type, string> tupY = new Tuple<Type, string>(y.GetType(), _sortBy);

            if (!_propertiesCache.ContainsKey(tupX))
                _propertiesCache[tupX] = x.GetType().GetProperty(_sortBy);
            if (!_propertiesCache.ContainsKey(tupY))
                _propertiesCache[tupY] = y.GetType().GetProperty(_sortBy);

            PropertyInfo piX = _propertiesCache[tupX];
            PropertyInfo piY = _propertiesCache[tupY];

            // The boxed getter result is cast straight to TE, so the property's type must match
            // TE.
            TE xVal = (TE)piX.GetValue(x, null);   // call getter
            TE yVal = (TE)piY.GetValue(y, null);   // call getter

            // For strings, descending order is produced by swapping the arguments rather than
            // negating the result.
            if (typeof(TE) == typeof(string))
            {
                if (_direction == ListSortDirection.Descending)
                    return StringLogicalComparer.Compare((string)(object)yVal, (string)(object)xVal);
                else
                    return StringLogicalComparer.Compare((string)(object)xVal, (string)(object)yVal);
            }
            else
            {
                // A null sorts before a value when ascending and after it when descending; two
                // nulls are equal.
                if (xVal == null)
                {
                    if (yVal == null)
                        return 0;
                    if (_direction == ListSortDirection.Descending)
                        return 1;
                    else
                        return -1;
                }
                if (yVal == null)
                {
                    if (_direction == ListSortDirection.Descending)
                        return -1;
                    else
                        return 1;
                }
                else
                {
                    // As with strings, descending swaps the operands of CompareTo.
                    if (_direction == ListSortDirection.Descending)
                        return yVal.CompareTo(xVal);
                    else
                        return xVal.CompareTo(yVal);
                }
            }
        }

        /// <summary>
        /// The non-generic overload casts both arguments to T and delegates, so it serves callers
        /// that only accept IComparer.
        /// </summary>
        public int Compare(object x, object y)
        {
            return this.Compare((T)x, (T)y);
        }
    }

    // Returns less than, equal to, or greater than zero if s1
    // is found, respectively, to be less than, to match, or be greater than s2.
    public class StringLogicalComparer
    {
        /// <summary>
        /// Null sorts before non-null and empty before non-empty, which also guarantees index 0
        /// exists for the checks below.
        /// </summary>
        public static int Compare(string s1, string s2)
        {
            // Wussies.
            if (s1 == null && s2 == null)
                return 0;
            if (s1 == null)
                return -1;
            if (s2 == null)
                return 1;

            // Actual steel.
            if (s1.Equals(string.Empty) && s2.Equals(string.Empty))
                return 0;
            else if (s1.Equals(string.Empty))
                return -1;
            else if (s2.Equals(string.Empty))
                return 1;

            // A string starting with a symbol sorts before one starting with a letter or digit, so
            // "_a" comes before "a".
            bool s1IsNotSym = char.IsLetterOrDigit(s1, 0);
            bool s2IsNotSym = char.IsLetterOrDigit(s2, 0);

            if (s1IsNotSym && !s2IsNotSym)
                return 1;
            else if (!s1IsNotSym && s2IsNotSym)
                return -1;

            int len1 = s1.Length;
            int len2 = s2.Length;

            // Concord, or start comparing chars and such
            int j = 0;
            int k = 0;
            int end = 0;
            // j and k advance together one character at a time, except that CompareNum moves them
            // to the end of digit runs; letters compare case-insensitively, other non-digits by
            // raw char value.
            do
            {
                // check if the current index is a number
                bool isNum1 = char.IsDigit(s1, j);
                bool isNum2 = char.IsDigit(s2, k);

                if (!isNum1 && !isNum2)
                {
                    // neither are numbers
                    bool isLet1 = char.IsLetter(s1, j);
                    bool isLet2 = char.IsLetter(s2, k);

                    if ((isLet1 && isLet2) || (!isLet1 && !isLet2))
                    {
                        // both are letters OR both aren't numbers or letters
                        if (isLet1 && isLet2)
                        {
                            // compare the character values
                            end = char.ToLower(s1[j]).CompareTo(char.ToLower(s2[k]));
                        }
                        else
                            end = s1[j].CompareTo(s2[k]);

                        if (end != 0)
                            return end;
                    }
                    else if (!isLet1 && isLet2)
                    {
                        // s1 is special, s2 is not, return lower
                        return -1;
                    }
                    else if (isLet1 && !isLet2)
                    {
                        // s1 is not special, s2 is, return higher
                        return 1;
                    }
                }
                else if (isNum1 && isNum2)
                {
                    // Example: "a2" against "a10" reaches two digit runs at index 1; CompareNum
                    // finds 1 significant digit against 2 and returns -1, so "a2" sorts first.
                    end = StringLogicalComparer.CompareNum(s1, ref j, s2, ref k);
                    if (end != 0)
                        return end;
                }
                else if (isNum1)
                {
                    // A digit facing a non-digit sorts first.
                    return -1;
                }
                else if (isNum2)
                {
                    return 1;
                }
                j += 1;
                k += 1;

                // When s1 runs out first it is the shorter prefix and sorts first; if s2 runs out
                // first the loop ends and the method returns 1.
                if (j >= s1.Length && k >= s2.Length)
                    return 0;
                else if (j >= s1.Length)
                    return -1;

            } while (k < s2.Length);

            return 1;
        }

        /// <summary>
        /// Orders two digit runs by count of significant digits, then digit by digit, then by total
        /// run length, where the longer run (more leading zeros) sorts first: "007" against "7"
        /// returns -1.
        /// </summary>
        private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
        {
            int nzStart1 = i1;
            int nzStart2 = i2;
            int end1 = i1;
            int end2 = i2;

            StringLogicalComparer.ScanNumEnd(s1, i1, ref end1, ref nzStart1);
            StringLogicalComparer.ScanNumEnd(s2, i2, ref end2, ref nzStart2);

            int start1 = i1;
            // Leaving the index on the last digit lets the caller's increment step past the whole
            // run.
            i1 = end1 - 1;
            int start2 = i2;
            i2 = end2 - 1;

            int nzLength1 = end1 - nzStart1;
            int nzLength2 = end2 - nzStart2;

            if (nzLength1 < nzLength2)
                return -1;
            else if (nzLength1 > nzLength2)
                return 1;

            int i;
            int j;
            // A zero significant length means the run is all zeros, so only the run lengths
            // decide.
            if (nzLength1 != 0)
            {
                i = nzStart1;
                j = nzStart2;
                // i1 now holds the last digit index, and equal significant lengths keep j inside
                // s2's run.
                while (i <= i1)
                {
                    int order = s1[i].CompareTo(s2[j]);
                    if (order != 0)
                        return order;
                    i += 1;
                    j += 1;
                }
            }
            int runLength1 = end1 - start1;
            int runLength2 = end2 - start2;
            if (runLength1 == runLength2)
            {
                return 0;
            }
            else if (runLength1 > runLength2)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Sets end to one past the last digit and nzStart to the first non-zero digit; for "0042x"
        /// from 0 that gives nzStart 2 and end 4, and an all-zero run leaves nzStart equal to end.
        /// </summary>
        private static void ScanNumEnd(string s, int start, ref int end, ref int nzStart)
        {
            nzStart = start;
            end = start;
            bool inLeadingZeros = true;
            while (char.IsDigit(s, end))
            {
                if (inLeadingZeros)
                {
                    if (s[end].Equals('0'))
                    {
                        nzStart += 1;
                        end += 1;
                        // The break is needed because char.IsDigit(s, end) throws once end reaches
                        // the string's length.
                        if (end >= s.Length)
                            break;
                        continue;
                    }
                    else
                    {
                        inLeadingZeros = false;
                    }
                }
                end += 1;
                if (end >= s.Length)
                    break;
            }
        }
    }
}
