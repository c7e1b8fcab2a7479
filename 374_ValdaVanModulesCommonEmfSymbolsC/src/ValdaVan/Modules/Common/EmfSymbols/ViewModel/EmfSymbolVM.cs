/*
 * View model for one EMF symbol stored as a manifest resource. The constructors record where the
 * resource lives and whether it exists. Each read of Content converts the stream afresh into a
 * Canvas using the current symbol color.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EmfSymbols.Convert;
using ValdaVan.Modules.Common.EmfSymbols.Interface;

namespace ValdaVan.Modules.Common.EmfSymbols.ViewModel
{
	[RegisterResource("ViewModel\\Resources.xaml")]
	public class EmfSymbolVM : ViewModelBase, IEmfSymbolVM
	{
		public string SymbolId { get; private set; }

		public double Width
		{
			get { return GetValue<double>("Width"); }
			set { SetValue("Width", value); }
		}

		public double Height
		{
			get { return GetValue<double>("Height"); }
			set { SetValue("Height", value); }
		}

		public bool ValidSymbol
		{
			get { return _resourceKnown; }
		}

		public void SetSymbolColor(Color color)
		{
			// Only stores the color; it is used the next time Content is read.
			_symbolColor = color;
		}

		public Color GetSymbolColor()
		{
			return _symbolColor;
		}

		public object Content
		{
			get { return GenerateContent(); }
		}

		private Color _symbolColor = Colors.Black;
		private readonly string _symbolResourcePath;
		private readonly bool _resourceKnown;
		private readonly Assembly _currentAssembly;

		public EmfSymbolVM(string symbolId)
		{
			SymbolId = symbolId;
			_currentAssembly = GetType().Assembly;
			// An id of "Arrow.emf" gives "ValdaVan.Modules.Common.EmfSymbols.Resources.Arrow.emf";
			// the existence check is an exact string match against the assembly's resource names.
			_symbolResourcePath = string.Format("ValdaVan.Modules.Common.EmfSymbols.Resources.{0}", symbolId);
			_resourceKnown = _currentAssembly.GetManifestResourceNames().Contains(_symbolResourcePath);
		}

		public EmfSymbolVM(Assembly assembly, string symbolResourcePath)
		{
			_currentAssembly = assembly;
			// This constructor leaves SymbolId null.
			_symbolResourcePath = symbolResourcePath;
			_resourceKnown = _currentAssembly.GetManifestResourceNames().Contains(_symbolResourcePath);
		}

		private object GenerateContent()
		{
			if (_resourceKnown)
			{
				using (var eMfStream = _currentAssembly.GetManifestResourceStream(_symbolResourcePath))
				{
					var interpeter = new EMF2XamlConverter();
					// White is passed as the transparent color, so white areas vanish, while black
					// areas take _symbolColor through substitution.
					return interpeter.Interpret(eMfStream, _symbolColor, Colors.White);
				}
			}

			// Without a matching resource, the content is the string "?".
			return "?";
		}
	}
}
