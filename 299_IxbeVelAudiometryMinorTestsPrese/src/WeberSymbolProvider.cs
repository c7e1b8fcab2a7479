/*
 * Maps a WeberType value to a localized display string taken from this assembly's resources.
 * CENTER, LEFT, RIGHT and UNMEASURABLE each read their own resource entry through the Lang helper,
 * while EMPTY and any other value give an empty string. The view model shows the returned string
 * and treats an empty or null result as no content.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Resources;

namespace IxbeVel.Audiometry.MinorTestsPresentation
{
    [GenerateLangText("Weber_Right", "R")]
    [GenerateLangText("Weber_Left", "L")]
    [GenerateLangText("Weber_Center", "↑")]
    [GenerateLangText("Weber_Unmeasurable", "?")]
    [RegisterType(typeof(IWeberSymbolProvider))]
    public class WeberSymbolProvider : IWeberSymbolProvider
    {
        private readonly IEmfSymbolProvider _symbolProvider;

        public WeberSymbolProvider(IEmfSymbolProvider symbolProvider)
        {
            _symbolProvider = symbolProvider;
        }
  
        public event EventHandler SymbolsUpdated;

        public string GetSymbol(WeberType weber)
        {
            // Starts out empty, so any value the switch does not handle falls back to no symbol.
            string result = string.Empty;

            switch (weber)
            {
                case WeberType.CENTER:
                    result = Lang.Weber_Center();
                    break;
                case WeberType.LEFT:
                    result = Lang.Weber_Left();
                    break;
                case WeberType.RIGHT:
                    result = Lang.Weber_Right();
                    break;
                case WeberType.UNMEASURABLE:
                    result = Lang.Weber_Unmeasurable();
                    break;
                // EMPTY shares the default branch: it returns string.Empty rather than null, which
                // is why callers test for both.
                case WeberType.EMPTY:
                default:
                    result = string.Empty;
                    break;
            }

            return result;
        }
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Each accessor throws InvalidOperationException when its key is missing, so GetSymbol
            /// fails instead of returning null for a known direction.
            /// </summary>
            public static string Weber_Right() { var result = _rm.GetString("Weber_Right"); if (result == null) { throw new InvalidOperationException("Could not find string resource with key: Weber_Right"); } return result; }
            public static string Weber_Left() { var result = _rm.GetString("Weber_Left"); if (result == null) { throw new InvalidOperationException("Could not find string resource with key: Weber_Left"); } return result; }
            public static string Weber_Center() { var result = _rm.GetString("Weber_Center"); if (result == null) { throw new InvalidOperationException("Could not find string resource with key: Weber_Center"); } return result; }
            public static string Weber_Unmeasurable() { var result = _rm.GetString("Weber_Unmeasurable"); if (result == null) { throw new InvalidOperationException("Could not find string resource with key: Weber_Unmeasurable"); } return result; }
            /// <summary>
            /// The base name matches this class's full name, and the resources are looked up in the
            /// assembly that contains WeberSymbolProvider.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.WeberSymbolProvider", typeof(WeberSymbolProvider).Assembly);
        }
    }
}
