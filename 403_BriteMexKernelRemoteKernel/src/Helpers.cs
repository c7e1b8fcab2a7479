/*
 * Orders file names in natural order, so embedded numbers compare by value and not character by
 * character. CompareStrings walks both names one index at a time. At each index it chooses a rule
 * by the kinds of the two characters there. When both are digits it calls CompareInt, which uses
 * CreateDigitString to cut out the digit run starting at that index.
 */
using System;

namespace BriteMex.Kernel.RemoteKernel
{
    class Helpers
    {
		/// <summary>
		/// Collects the run of consecutive digits that starts at index and stops at the first
		/// non-digit or the end. It returns an empty string when the character at index is not a
		/// digit or index is past the end.
		/// </summary>
		public static string CreateDigitString(int index, string fileName)
		{
			string retString = string.Empty;
			while (fileName.Length > index && char.IsDigit(fileName[index]))
			{
				retString += fileName[index].ToString();
				index++;
			}
			return retString;
		}

		/// <summary>
		/// Compares the two digit runs first by length and then digit by digit. For example,
		/// "file2" and "file10" at index 4 give "2" and "10", and the shorter run sorts first.
		/// Leading zeros count toward length, so "007" sorts after "7".
		/// </summary>
		public static int CompareInt(int index, string fileName1, string fileName2)
		{
			string d1 = CreateDigitString(index, fileName1);
			string d2 = CreateDigitString(index, fileName2);
			if (d1.Length < d2.Length)
			{
				return -1;
			}
			if (d1.Length > d2.Length)
			{
				return 1;
			}
			for (int i = 0; i < d1.Length; ++i)
			{
				if (d1[i] < d2[i])
				{
					return -1;
				}
				if (d1[i] > d2[i])
				{
					return 1;
				}
			}
			return 0;
		}

		public static int CompareStrings(string fileName1, string fileName2)
		{
			if (fileName1 == fileName2)
			{
				return 0;
			}
			else
			{
				bool notReady = true;
				int index = 0;
				while (notReady)
				{
					// One name is a prefix of the other, because identical names already returned
					// 0. The shorter name sorts first.
					if (fileName1.Length <= index || fileName2.Length <= index)
					{
						notReady = false;
						if (fileName1.Length > index)
						{
							return 1;
						}
						else
						{
							return -1;
						}
					}
					// At the same position, a digit sorts before any non-digit.
					if (char.IsDigit(fileName1[index]) && !char.IsDigit(fileName2[index]))
					{
						notReady = false;
						return -1;
					}
					else if (!char.IsDigit(fileName1[index]) && char.IsDigit(fileName2[index]))
					{
						notReady = false;
						return 1;
					}
					else if (char.IsLetter(fileName1[index]) && char.IsLetter(fileName2[index]))
					{
						if (fileName1[index] != fileName2[index])
						{
							notReady = false;
							return fileName1[index].ToString().CompareTo(fileName2[index].ToString());
						}
					}
					else if (char.IsDigit(fileName1[index]) && char.IsDigit(fileName2[index]))
					{
						// Equal runs return 0 and the loop moves on by one character. The rest of
						// the same run then compares equal again, until a non-digit is reached.
						int res = CompareInt(index, fileName1, fileName2);
						if (res != 0)
						{
							notReady = false;
							return res;
						}
					}
					else if (fileName1[index] != fileName2[index])
					{
						notReady = false;
						return fileName1[index].CompareTo(fileName2[index]);
					}
					++index;
				}
				return 0;
			}
		}
    }
}
