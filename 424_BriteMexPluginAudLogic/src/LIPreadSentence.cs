/*
 * Holds lip-reading sentence material for XmlSerializer: settings own sentence lists, and each
 * list owns sentences whose words beginning with "=" count as scorable. PostDeserialize must run
 * after deserializing. It stores the material folder and, when no SentenceLists were read,
 * rebuilds them from the flat ObsoleteSentences read from the "Sentences" element. Those are
 * grouped by ListId and ordered by SentenceId, and the obsolete data is then dropped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Logic
{
	[System.Obsolete("Use LIPreadSentence instead")]
	public class ObsoleteLIPreadSentence
	{
		private string name;
		[XmlAttribute]
		public int ListId { get; set; }

		[XmlAttribute]
		public int SentenceId { get; set; }

		[XmlAttribute]
		public bool IsPraticeList { get; set; }

		[XmlAttribute]
		public string MediaFileName { get; set; }

		[XmlAttribute]
		public string Text { get; set; }

		[XmlAttribute]
		public string Name
		{
			get { return name; }
			set
			{
				name = value;
			}
		}

		public bool IsScorable
		{
			get
			{
				if (Text == null)
					return false;
				// Splits on single spaces and asks whether any token starts with "=". Example:
				// "dog =cat" gives true, "dog cat" gives false.
				return Text.Split(' ').Any(LIPreadTypesHelper.IsScorable);
			}
		}
	}

	public class LIPreadSentence
	{
		[XmlAttribute]
		public string MediaFileName { get; set; }

		[XmlAttribute]
		public string Topic { get; set; }

		[XmlAttribute]
		public string Text { get; set; }

		public bool IsScorable
		{
			get
			{
				if (Text == null)
					return false;
				return Text.Split(' ').Any(LIPreadTypesHelper.IsScorable);
			}
		}
	}

	public class LIPreadSentenceList
	{

		public LIPreadSentenceList()
		{
			Sentences = new List<LIPreadSentence>();
		}

		public string Name { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		public bool PraticeList { get; set; }

		[XmlArray]
		public List<LIPreadSentence> Sentences { get; set; }

		/// <summary>
		/// Empty Sentences gives false; a null Sentences list throws when enumerated.
		/// </summary>
		public bool IsScorable
		{
			get
			{
				foreach (var sentence in Sentences)
				{
					if (sentence.IsScorable)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// A practice list never counts here, however many scorable sentences it has.
		/// </summary>
		public bool IsRealScorable
		{
			get { return !PraticeList && IsScorable; }
		}
	}

	public class LIPreadSentenceSettings
	{
		private string materialFolder;

		public LIPreadSentenceSettings()
		{
			SentenceLists = new List<LIPreadSentenceList>();
		}

		[XmlAttribute]
		public int StreamingLevel { get; set; }

		public string Name { get; set; }

		[XmlArray]
		public List<LIPreadSentenceList> SentenceLists { get; set; }

		[XmlArray("Sentences"), XmlArrayItem("LIPreadSentence")]
		public List<ObsoleteLIPreadSentence> ObsoleteSentences { get; set; }

		public string GetMaterialFolder()
		{
			return materialFolder;
		}

		/// <summary>
		/// Throws when neither SentenceLists nor ObsoleteSentences hold data. ObsoleteSentences is
		/// cleared even when SentenceLists were already present.
		/// </summary>
		public void PostDeserialize(string materialFolder)
		{
			this.materialFolder = materialFolder;

			if (SentenceLists == null || SentenceLists.Count == 0)
			{
				SentenceLists = new List<LIPreadSentenceList>();

				if (ObsoleteSentences == null)
				{
					throw new System.Exception("LIPreadSentenceList.PostDeserialize says: No data");
				}

				// Sorted by ListId, then SentenceId, so lists and sentences come out in ascending
				// id order whatever the input order. A repeated SentenceId within one list makes
				// Add throw.
				System.Collections.Generic.SortedDictionary<int, System.Collections.Generic.SortedDictionary<int, ObsoleteLIPreadSentence>> dict = new System.Collections.Generic.SortedDictionary<int, System.Collections.Generic.SortedDictionary<int, ObsoleteLIPreadSentence>>();

				foreach (ObsoleteLIPreadSentence x in ObsoleteSentences)
				{

					if (!dict.ContainsKey(x.ListId))
					{
						dict.Add(x.ListId, new System.Collections.Generic.SortedDictionary<int, ObsoleteLIPreadSentence>());
					}
					dict[x.ListId].Add(x.SentenceId, x);
				}

				int practiceId = 0;
				int listId = 0;
				foreach (System.Collections.Generic.SortedDictionary<int, ObsoleteLIPreadSentence> x in dict.Values)
				{
					var sentences = x.Values.ToList();

					LIPreadSentenceList list = new LIPreadSentenceList();
					// The sentence with the lowest SentenceId decides the practice flag and the
					// name for the whole list.
					list.PraticeList = sentences[0].IsPraticeList;
					if (!string.IsNullOrWhiteSpace(sentences[0].Name))
						list.Name = sentences[0].Name;
					else if (sentences[0].IsPraticeList)
					{
						if (sentences[0].IsScorable)
							list.Name = "Practice " + (char)(65 + practiceId++);
						else
							list.Name = "Test signal";
					}
					else
						list.Name = UntranslatedText.ListSpace + (++listId);

					foreach (ObsoleteLIPreadSentence s in sentences)
					{
						// The first word becomes the topic and the rest the text. Example:
						// "META_NO_TOPIC =a b" gives a null topic and text "=a b". Text without a
						// space makes Substring throw, because IndexOf returns -1.
						int spaceIndex = s.Text.IndexOf(' ');
						string topic = s.Text.Substring(0, spaceIndex);
						string text = s.Text.Substring(spaceIndex + 1);
						if (topic == "META_NO_TOPIC")
							topic = null;

						LIPreadSentence sentence = new LIPreadSentence();
						sentence.MediaFileName = s.MediaFileName;
						sentence.Text = text;
						sentence.Topic = topic;
						list.Sentences.Add(sentence);
					}

					SentenceLists.Add(list);
				}
			}

			// Once converted, only SentenceLists carries the data.
			ObsoleteSentences = null;
			return;
		}
	}

	public static class LIPreadTypesHelper
	{
		public static bool IsScorable(string s)
		{
			return (s != null && s.StartsWith("="));
		}
	}
}
