using System;
using System.Collections.Generic;
using System.Linq;

using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.UI.GeneralScoreControlNs
{
	/// <summary>
	/// Turns a configuration string into display items, where '=' marks part boundaries inside a
	/// word.
	/// </summary>
	public class SpeechStringParser
	{
		private List<string> spaceSeparatedStrings = 
			new List<string>();

		private List<string> noEqualitySignsSpaceSeparatedStrings =
			new List<string>();

		/// <summary>
		/// Returns a list of <c>Tuple[SpeechText, SuffixToBeDisplayed, IsEditable]</c>
		/// </summary>
		public List<Tuple<string, string, bool>> Parse(string configString, bool itemsAreIndividuallyScorable)
		{
            if (configString == null)
                return new List<Tuple<string, string, bool>>();

			spaceSeparatedStrings = configString.Split(' ').ToList();

			// Runs of spaces produce empty pieces, and these are dropped.
			spaceSeparatedStrings.RemoveAll(String.IsNullOrEmpty);
			
			// Ie. "word_1=suffix_1" and "word_2" and "word_3=suffix_3_1=suffix_3_2"
			noEqualitySignsSpaceSeparatedStrings =
				 (from s in spaceSeparatedStrings
				  select s.Replace("=", "")
				  ).ToList();

			// Without identified items, each word becomes one non-editable item with '=' removed,
			// so "ca=t" gives "cat".
			if (!itemsAreIndividuallyScorable)
			{
				var strings =
				(from s in noEqualitySignsSpaceSeparatedStrings
				 select new Tuple<string, string, bool>
							(s, " ", false)
							 )
				.ToList();

				CorrectLastItem(strings);

				return strings;
			}
			
			List<Tuple<string, string, bool>> phonemes =
				(from s in spaceSeparatedStrings
				 from p in ParseWord(s)
				 select p
				).ToList();

			CorrectLastItem(phonemes);

			return phonemes;
		}
		

		/// <summary>
		/// "ca=t=s" gives ("ca","-"), ("t","-"), ("s"," "), all scorable. A leading '=' drops the
		/// empty first part, but a trailing '=' yields an empty last item.
		/// </summary>
		private static List<Tuple<string, string, bool>> ParseWord(string word)
		{
			var phonemes =
				new List<Tuple<string, string, bool>>();

			var parts = word.Split('=');

			if (parts.Length == 1)
			{
				phonemes.Add(new Tuple<string, string, bool>
					(word, " ", false)// Set to false ok, because there were no '=' signs.
				);

				return phonemes;
			}

			if (!String.IsNullOrEmpty(parts[0]))
				phonemes.Add(new Tuple<string, string, bool>
					(parts[0], "-", true)// Scorable because there was at least one '=' sign after.
				);

			for (int i = 1; i < parts.Length - 1; ++i)
				phonemes.Add(new Tuple<string, string, bool>
					(parts[i], "-", true)// Scorable because there was at least one '=' sign after.
				);

			phonemes.Add(new Tuple<string, string, bool>
				(parts[parts.Length - 1], " ", true)// Scorable because there was at least one '=' sign before.
			);

			return phonemes;
		}


		/// <summary>
		/// The last item gets an empty suffix so no separator trails the line. An empty list is
		/// left as is.
		/// </summary>
		private static void CorrectLastItem(List<Tuple<string, string, bool>> phonemes)
		{
			var lastItem =
				phonemes.GetLast();

			if (lastItem != null)
			{
				var correctedLastItem =
				new Tuple<string, string, bool>
				(lastItem.Item1, "", lastItem.Item3);

				phonemes.RemoveLast();
				phonemes.Add(correctedLastItem);
			}
		}






	}
}
