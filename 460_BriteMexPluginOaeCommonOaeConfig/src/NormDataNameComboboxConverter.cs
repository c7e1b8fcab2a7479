/*
 * Fills the two lookup dictionaries behind a combo box of norm data names. valuesLocal maps each
 * display name to its key, and resStringsLocal maps each key to its display name. The entries come
 * from AvailableNormaData of the object being edited, which must be a DpOaeViewOptions or a
 * DpIoViewOptions. The dictionaries are rebuilt only when none exist yet or Refresh is set, so
 * later calls reuse the earlier lists.
 */
using System;
using System.Collections.Generic;
using BriteMex.Utility;
using BriteMex.Plugin.Oae.Common.Types;
using System.ComponentModel;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    public class NormDataNameComboboxConverter : ComboboxTypeConverter<string>
    {
        public override void EnsureResources(ref Dictionary<string, string> valuesLocal, ref Dictionary<string, string> resStringsLocal, ITypeDescriptorContext context)
        {
            // With no context, or an instance of any other type, both dictionaries are left as
            // they were.
            if (context == null)
            {
                return;
            }
            DpOaeViewOptions options = context.Instance as DpOaeViewOptions;
            DpIoViewOptions dpIoOptions = context.Instance as DpIoViewOptions;
            if (options == null && dpIoOptions == null)
            {
                return;
            }

            // Both dictionaries are replaced together, so they always come from the same snapshot
            // of the list.
            if (resStringsLocal == null || this.Refresh)
            {
                resStringsLocal = new Dictionary<string, string>();
                valuesLocal = new Dictionary<string, string>();
                
                // DpOaeViewOptions is used when the instance is one; otherwise it must be
                // DpIoViewOptions, as checked above.
                List<Tuple<string, NormativeData>> availableNormaData = options == null ? dpIoOptions.AvailableNormaData : options.AvailableNormaData;

                // A null list leaves both dictionaries empty rather than null.
                if (availableNormaData != null)
                {
                    for (int i = 0; i < availableNormaData.Count; i++)
                    {
                        // Add throws on a repeated key; entries sharing a display name map that
                        // name to the last such entry's key.
                        valuesLocal[availableNormaData[i].Item2.Name] = availableNormaData[i].Item1;
                        resStringsLocal.Add(availableNormaData[i].Item1, availableNormaData[i].Item2.Name);
                    }
                }
            }
        }

        protected override List<ComboBoxItem<string>> ItemValues
        {
            get { return null; }
        }

        private List<ComboBoxItem<string>> itemValues = new List<ComboBoxItem<string>>();
    }
}
