using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;
using System.Windows.Media;
using System.Windows;
using System.IO;
using System.Windows.Controls;
using System.Xml;
using System.Windows.Markup;
using BriteMex.Plugin.Aud.UI.Emf2Xaml;
using BriteMex.Plugin.Aud;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI {
	/// <summary>
	/// 
	/// This is a singelton that provides the symbols used in the <see cref="BriteMex.Plugin.Aud.UI.Audiogram.Audiogram"/>.
	/// 
	/// Note: This is glue that get the settings from the back-end.
	/// 
	/// </summary>
	public class SymbolProviderGeneric : ISymbolProviderGeneric
	{
		IDictionary<Symbols, SymbolAppearance> _symbolDictionary;

		private static SymbolProviderGeneric _symbolProvider;		
		public SymbolProviderGeneric(IDictionary<Symbols, SymbolAppearance> symbolDictionary)
		{
			this._symbolDictionary = symbolDictionary;
 		}

		/// <summary>
		/// Only one provider ever exists: a second call swaps the dictionary in the existing
		/// instance instead of creating a new one, so earlier holders of Instance see the new
		/// symbols too.
		/// </summary>
		public static SymbolProviderGeneric Create(IDictionary<Symbols, SymbolAppearance> symbolDictionary) {
			if (_symbolProvider == null) {
				_symbolProvider = new SymbolProviderGeneric(symbolDictionary);
			} else {
				_symbolProvider._symbolDictionary = symbolDictionary;
			}
			return _symbolProvider;
		}

		public static SymbolProviderGeneric Instance {
			get {
				if(_symbolProvider == null) {
					// First access without a prior Create pulls the symbols from the plugin
					// configuration.
					return Create(PluginConfiguration.Instance.SymbolSelection);
				}
				return _symbolProvider;
			}
		}		

	    public IDictionary<Symbols, SymbolAppearance> SymbolDictionary
	    {
	        get { return _symbolDictionary; }
	        set
	        {
	            if(value != _symbolDictionary)
	            {
	                _symbolDictionary = value;
	            }
	        }
	    }

	    /// <summary>
		/// Tells if this must be an offset symbol.
		/// </summary>
		public Nullable<Boolean> IsOffset(Symbols flags) {
			SymbolAppearance symApp;
			// Null means the symbol is not configured; unlike the other lookups there is no
			// fallback to Symbols.Empty here.
			if (_symbolDictionary.TryGetValue(flags, out symApp)) {
				return symApp.IsOffset;
			}
		    OdsTrace.Instance.WriteVerbose("Not defined symbol (1): "+flags.ToString());
            return null;
		}

		/// <summary>
		/// Use this to get a symbol if you don't wish to cache the symbol.
		/// 
		/// Note: Don't put this method in a performance wise penalized area,
		/// that's why there is the "Cashed" derivates of different symbols/Gdi objects, such as "GetCashedPen"
		/// etc..
		/// </summary>
		public System.Drawing.Image GetCachedImage(Symbols symbol) {
			try {
                SymbolAppearance symApp = this.GetSymbolAppearance(symbol);
                // Returns null when neither the symbol nor Symbols.Empty is configured; any
                // exception from creating the image also yields null.
                if (symApp == SymbolAppearance.Empty) {
					return null;
                }
                return symApp.CreateImage();
			} catch (Exception) {
				return null;
			}
		}

        internal SymbolAppearance GetSymbolAppearance(Symbols symbol)
        {
            SymbolAppearance symApp;
            if (!_symbolDictionary.TryGetValue(symbol, out symApp))
            {
                OdsTrace.Instance.WriteVerbose("Not defined symbol (2): " + symbol);
                // Falls back to the appearance configured for Symbols.Empty before giving up with
                // SymbolAppearance.Empty.
                if(!_symbolDictionary.TryGetValue(Symbols.Empty, out symApp))
                {
                    return SymbolAppearance.Empty;
                }
            }
            return symApp;
        }

        /// <summary>
		/// Use this to get a symbol if you don't wish to cache the symbol.
		/// 
		/// Note: Don't put this method in a performance wise penalized area,
        /// that's why there is the "Cashed" derivates of different symbols/Gdi objects, such as "GetCashedPen"
        /// etc..
		/// </summary>
		public System.Drawing.Image GetCachedImage(Symbols symbol, System.Drawing.Color color) {
			try {
                SymbolAppearance symApp;
                if (!_symbolDictionary.TryGetValue(symbol, out symApp))
                {
                    OdsTrace.Instance.WriteVerbose("Not defined symbol (3): " + symbol);
                    if (!_symbolDictionary.TryGetValue(Symbols.Empty, out symApp))
                    {
                        return null;
                    }
                }
                return symApp.CreateImage(color);
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>
		///  Use this to get a cached pen.
		/// </summary>
		/// <param name="symbol">The symbol from wish the Pen should be derived</param>
		public System.Drawing.Pen GetCachedPen(Symbols symbol) {
            SymbolAppearance symApp;
            if (!_symbolDictionary.TryGetValue(symbol, out symApp))
            {
                OdsTrace.Instance.WriteVerbose("Not defined symbol (4): " + symbol);
                if (!_symbolDictionary.TryGetValue(Symbols.Empty, out symApp))
                {
                    return null;
                }
            }
            return symApp.CreatePen();
		}

        /// <summary>
		/// 
		/// WARNING: the GetCachedImage of this type must be used otherwise the symbols with a color
		/// will be invisible (bug EMFSYMBOLTEMPLATEERROR01)
		/// 
		/// </summary>		
		internal System.Drawing.Color GetDefColor(Symbols symbol)
		{
            SymbolAppearance symApp;
            if (_symbolDictionary.TryGetValue(symbol, out symApp))
            {				
                return symApp.Color;
			}
			OdsTrace.Instance.WriteVerbose("Not defined symbol (5): "+symbol);
            // A black Empty appearance is treated as unset, so the colour then comes from the
            // symbol flags instead.
            if(_symbolDictionary.TryGetValue(Symbols.Empty, out symApp))
            {
                if(symApp.Color != System.Drawing.Color.Black)
                {
                    return symApp.Color;
                }
            }
            return Data.Configuration.ConfigurationTypesEnumUtil.SymbolsToColour(symbol);
		}

		/// <summary>
		/// The offset to use.
		///     The padding of the symbol, and for an offset symbol its offset added once
		///     in the case for Right and twice in the case for RightLeft.
		/// </summary>
		public SizeF GetOffsetFactor(Symbols flags, SpaceStatus spaceStatus) {
		    SymbolAppearance symApp = SymbolAppearance.Empty;
            if (!_symbolDictionary.TryGetValue(flags, out symApp))
            {
                symApp = SymbolAppearance.Empty;
            }

            // Covers both a missing key and a configured entry equal to SymbolAppearance.Empty; a
            // failed lookup of Symbols.Empty also yields SymbolAppearance.Empty.
            if (symApp == SymbolAppearance.Empty) {
                if (!_symbolDictionary.TryGetValue(Symbols.Empty, out symApp)) symApp = SymbolAppearance.Empty;
			}
            if (symApp == SymbolAppearance.Empty)
            {
				return new SizeF(0, 0);
			}

            SizeF paddingSizeF = symApp.Padding;
		    if (symApp.IsOffset) {
				int spaceFactor;
				switch (spaceStatus) {
					case SpaceStatus.Right:
						spaceFactor = 1;
						break;
					case SpaceStatus.RightLeft:
						spaceFactor = 2;
						break;
					default:
						spaceFactor = 0;
						break;
				}
                // Offset is scaled by how many neighbours share the spot, e.g. padding 2x0 and
                // offset 5x0 with RightLeft gives 12x0; other statuses add nothing.
                paddingSizeF = paddingSizeF + new SizeF(symApp.Offset.Width * spaceFactor, symApp.Offset.Height * spaceFactor);
            }

            return paddingSizeF;
		}
	}

    public class WpfSymbolProviderBase {
		private SymbolProviderGeneric spGeneric
	    {
	        get { return SymbolProviderGeneric.Instance; }
	    }


        protected readonly Emf2Xaml.EMF2Xaml emf2Xaml = new Emf2Xaml.EMF2Xaml();
	
        /// <summary>
        /// Shared across all providers and keyed first by point status, so the same symbol can be
        /// cached once per status with different backgrounds.
        /// </summary>
        protected static readonly Dictionary<ToneShape.PointStatus, Dictionary<long, UIElement>> wpfSymbolCache = new Dictionary<ToneShape.PointStatus, Dictionary<long, UIElement>>();

        public static void ClearWpfSymbolCache() {
            foreach (ToneShape.PointStatus psFlag in Enum.GetValues(typeof(ToneShape.PointStatus))) {
                if (wpfSymbolCache.ContainsKey(psFlag)) {
                    wpfSymbolCache[psFlag].Clear();
                }
            }
        }

        /// <summary>
        /// Use this to get a cached Wpf pen.
        /// </summary>
        /// <param name="symbol">The symbol from wish the Pen should be derived</param>
        public System.Windows.Media.Pen GetCachedPen(Symbols symbol ) {
			if(spGeneric == null)
			{
				return FormWpfConversion.ToWpfPen(System.Drawing.Pens.Black);
			}
            return FormWpfConversion.ToWpfPen(spGeneric.GetCachedPen(symbol));
        }

		public System.Windows.Media.Color getDefColor(Symbols symbol)
		{
			if(spGeneric == null)
			{
				return System.Windows.Media.Colors.Black;
			}
			return FormWpfConversion.ToWpfColor(spGeneric.GetDefColor(symbol));
		}

		public System.Windows.Point GetOffsetFactor(Symbols flags, SpaceStatus spaceStatus)
		{
			if(spGeneric == null)
			{
				// Without a provider the factor is 1,1 rather than zero.
				return new System.Windows.Point(1,1);
			}
			var fPt = spGeneric.GetOffsetFactor(flags, spaceStatus);
			return new System.Windows.Point(fPt.Width, fPt.Height);
		}

        
        public UIElement GetCachedUIElement(Symbols symbol, System.Windows.Media.Color transparentColor, ToneShape.PointStatus status) {
			if(spGeneric == null)
			{
				return null;
			}            
            SymbolAppearance sa;
		    
			if(!TryToGetAppearance(symbol, out sa))
			{
                return null;
            }
			
			// Using the Enumeration value as the first index and the argb value as the second
            long key = ((long)symbol)<<32 | ((uint)sa.Color.ToArgb());

            if ( wpfSymbolCache.ContainsKey(status) && wpfSymbolCache[status].ContainsKey(key)) {
                return wpfSymbolCache[status][key];
            }
			System.Windows.Media.Color col = FormWpfConversion.ToWpfColor(sa.Color);
            string path = sa.GetFilePath();
            UIElement ret;

            // Only connected points get a filled background in their status colour; all other
            // statuses use a fully transparent background.
            if (status == ToneShape.PointStatus.Connected) {
                ret = emf2Xaml.Interpret(path, col, transparentColor, MetaFileHelper.AddBackgroundToCanvas, ToneShape.GetMediaColorFromStatus(status, false, true));
            } else {
				ret = emf2Xaml.Interpret(path, col, transparentColor, null, System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
            }
            // Failed conversions are not cached, so they are retried on every call.
            if (ret != null) {
                if (!wpfSymbolCache.ContainsKey(status)) {
                    wpfSymbolCache.Add(status, new Dictionary<long, UIElement>());
                }
                wpfSymbolCache[status].Add(key, ret);
            }
			return ret;
        }

        private bool TryToGetAppearance(Symbols symbol, out SymbolAppearance appearance)
        {
            if(TryGetAppearance(symbol, out appearance))
            {
                return true;
            }
            return TryGetAppearance(Symbols.Empty, out appearance);
        }

		protected bool TryGetAppearance(Symbols symbol, out SymbolAppearance appearance)
		{
			return spGeneric.SymbolDictionary.TryGetValue(symbol, out appearance);
		}

		private static System.Windows.Media.Brush GetBrush(Symbols symbol)
        {
			bool isSymbolRed = symbol.HasFlag(Symbols.Right);
			bool isSymbolBlue = symbol.HasFlag(Symbols.Left);
			if (isSymbolRed && !isSymbolBlue) {
				return System.Windows.Media.Brushes.Red;
			} else if (isSymbolBlue && !isSymbolRed) {
				return System.Windows.Media.Brushes.Blue;
			}
			return System.Windows.Media.Brushes.Black;
        }

		private static int GetArgb(Symbols symbol)
		{
			bool isSymbolRed = symbol.HasFlag(Symbols.Right);
			bool isSymbolBlue = symbol.HasFlag(Symbols.Left);
			if (isSymbolRed && !isSymbolBlue) {
				return FormWpfConversion.ToArgb(System.Windows.Media.Colors.Red);
			} else if (isSymbolBlue && !isSymbolRed) {
				return FormWpfConversion.ToArgb(System.Windows.Media.Colors.Blue);
			}
			return FormWpfConversion.ToArgb(System.Windows.Media.Colors.Black);
		}

		public UIElement GetClonedCachedUIElement(Symbols symbol, System.Windows.Media.Color transparentColor) {
			return GetClonedCachedUIElement(symbol, transparentColor, ToneShape.PointStatus.None);
		}

		public UIElement GetClonedCachedUIElement(Symbols symbol, System.Windows.Media.Color transparentColor, ToneShape.PointStatus status) {
            // Callers get a copy because a WPF element can have only one parent; the cached
            // original must never be placed in a tree.
            return CloneElement(GetCachedUIElement(symbol, transparentColor, status));
		}

		public static UIElement CloneElement(UIElement orig) {
			if (orig == null)
				return null;
			// Deep copy through a XAML round trip; anything XamlWriter cannot serialise, such as
			// event handlers or bindings, is lost.
			string s = XamlWriter.Save(orig);
			XmlReader xmlReader = XmlReader.Create(new System.IO.StringReader(s));
			return (UIElement)XamlReader.Load(xmlReader);
		}

    }

	/// <summary>
	/// WARNING: the general purpose main singleton is reintroduced in
	/// the following class.
	/// </summary>
	public class WpfToneSymbolProvider : WpfSymbolProviderBase {
		private WpfToneSymbolProvider() { }

	    public static WpfToneSymbolProvider WpfToneSymbolProviderFactory()
	    {
	        return new WpfToneSymbolProvider();
	    }

	    private static readonly System.Lazy<WpfToneSymbolProvider> instance = new System.Lazy<WpfToneSymbolProvider>(WpfToneSymbolProviderFactory);

	    private static ToneSymbolProvider toneSP
	    {
	        get { return ToneSymbolProvider.Instance; }
	    }

	    public static WpfToneSymbolProvider Instance { get { return instance.Value; } }
      
		/// <summary>
		/// Tells if this must be an offset symbol.
		/// </summary>
		public Nullable<Boolean> IsOffset(IMeasCond measCond, ITonePoint tonePoint) {
			if(toneSP == null)
			{
				return null;
			}
			return toneSP.IsOffset(measCond, tonePoint);
        }

        public static Symbols Convert(IMeasurementSettings measurementSettings, ITonePoint tonePoint)
        {
            return ToneSymbolProvider.Convert(measurementSettings, tonePoint);
        }

        public static Symbols Convert(IMeasCond measCond, ITonePoint tonePoint)
        {
			return ToneSymbolProvider.Convert(measCond, tonePoint);
        }

	}

	public class WpfSpeechSymbolProvider : WpfSymbolProviderBase
	{
		private WpfSpeechSymbolProvider() { }


	    public static WpfSpeechSymbolProvider WpfSpeechSymbolProviderFactory()
	    {
	        return new WpfSpeechSymbolProvider();
	    }

	    private static readonly System.Lazy<WpfSpeechSymbolProvider> instance = new System.Lazy<WpfSpeechSymbolProvider>(WpfSpeechSymbolProviderFactory);

	    public static WpfSpeechSymbolProvider Instance { get { return instance.Value; } }

	    private static SpeechSymbolProvider speechSP
	    {
	        get { return SpeechSymbolProvider.Instance; }
	    }

	    /// <summary>
		/// Tells if this must be an offset symbol.
		/// </summary>
		public Nullable<Boolean> IsOffset(IMeasCond measCond, ISpeechPoint speechPoint) {
			if(speechSP == null)
			{
				return null;
			}
			return speechSP.IsOffset(measCond, speechPoint);
        }

        public static Symbols Convert(IMeasCond measCond, ISpeechPoint speechPoint)
        {
            // Unlike IsOffset, there is no null check on the speech provider here.
            return speechSP.Convert(measCond, speechPoint);
        }


	}
	
}
