using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.UI.Reporting
{
	/// <summary>
	/// This class represents custom templates. 
	/// Method of determining Title of templates in custom templates
	/// is different than that of Tempate class.
	/// </summary>
	public class CustomTemplate : ICustomTemplate
	{
		string title;
		ITemplate template;

		/// <summary>
		/// Pairs a template with the title stored in the options, which can differ from the title
		/// read from the file.
		/// </summary>
		public CustomTemplate(string title, ITemplate template)
		{
			this.title = title;
			this.template = template;
		}

		public string Title
		{
			get 
			{ 
				return title; 
			}
			set 
			{ 
				title = value; 
			}
		}

		public ITemplate Template
		{
			get 
			{ 
				return template; 
			}
			set 
			{ 
				template = value; 
			}
		}
	}
}
