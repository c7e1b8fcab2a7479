/*
 * Describes a print template by path, title and ordinal; the two shorter constructors set Ordinal
 * to -1, and only the third takes it from the caller.
 */
namespace BriteMex.Kernel.Data.Types
{
	public class TemplateMetaData
	{
		public TemplateMetaData()
		{
			this.Ordinal = -1;
		}

		public TemplateMetaData(string path, string title)
		{
			this.Ordinal = -1;
			this.Path = path;
			this.Title = title;
		}

		public TemplateMetaData(string path, string title, int ordinal)
		{
			this.Path = path;
			this.Title = title;
			this.Ordinal = ordinal;
		}

		public string Path
		{
			get;set;
		}

		public string Title
		{
			get;set;
		}

		public int Ordinal
		{
			get;set;
		}


	}
}
