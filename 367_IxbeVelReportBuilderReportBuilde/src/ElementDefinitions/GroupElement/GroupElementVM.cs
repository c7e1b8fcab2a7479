/*
 * View model for a group element. It holds an ordered, observable list of children, which may be
 * GroupCustomElement placements or IContainerElement items, together with box format settings and
 * a display name. Children are added by type and removed or reordered by ReportElementId, and only
 * IContainerElement children can be matched by id. Initialize sets the name and then hands the
 * settings to SettingsUpdated. BeginEdit and EndEdit toggle IsEditing, and IsReadonly always holds
 * its opposite.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.ReportElement;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement
{
    [GenerateLangText("Name", "Group")]
    [RegisterResource("ElementDefinitions/GroupElement/Resources.xaml")]
    public class GroupElementVM : ViewModelBase, IHandleLayoutReportElement, ICannotResize, IGroupElement, IHandleInlineEditingReportElement
    {
        public event Action<ReportElementSettingsVO> SettingsEdited;

        #region IReportElement Members

        public string DisplayName
        {
            get
            {
                return GetValue<string>();
            }
            private set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Typed as object so both kinds of child can sit in one ordered collection.
        /// </summary>
        public ObservableCollection<object> Elements { get; private set; }

        public IBoxFormatSettings BoxFormatSettings { get; private set; }

        #endregion

        #region IHandeInlineEditingReportElement Members

        public bool IsEditing
        {
            get
            {
                return GetValue<bool>();
            }
            private set
            {
                SetValue(value);
                // Set in the same setter so the two flags never disagree; the constructor's
                // IsEditing = false therefore also makes a new group read-only.
                IsReadonly = !value;
            }
        }

        public bool IsReadonly
        {
            get
            {
                return GetValue<bool>();
            }
            private set
            {
                SetValue(value);
            }
        }

        #endregion

        public GroupElementVM(IBoxFormatSettings boxFormatSettings)
        {
            // A fresh Guid per instance tells view models apart even when their settings are
            // equal.
            InstanceId = Guid.NewGuid();
            BoxFormatSettings = boxFormatSettings;
            DisplayName = GroupElementVM.Lang.Name();
            Elements = new ObservableCollection<object>();
            IsEditing = false;
        }

        public void AddElement(GroupCustomElement element)
        {
            Elements.Add(element);
        }
        
        public void AddElement(IContainerElement element)
        {
            Elements.Add(element);
        }

        /// <summary>
        /// The cast turns GroupCustomElement entries into null, so only container children are
        /// searched; an unknown id leaves the list unchanged.
        /// </summary>
        public void RemoveElement(ReportElementId elementId)
        {
            var elementToRemove =
                Elements.Select(element => element as IContainerElement)
                        .FirstOrDefault(
                            containerElement => containerElement != null && containerElement.ElementId == elementId);
            if (elementToRemove != null)
            {
                Elements.Remove(elementToRemove);
            }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SetDisplayName(settings);
            SettingsUpdated(settings);
        }

        private void SetDisplayName(ReportElementSettingsVO settings)
        {
            // A null or empty CUSTOMELEMENTDISPLAYNAME falls back to the localized default name.
            var overriddenDisplayName = settings.GetStringSetting("CUSTOMELEMENTDISPLAYNAME");
            DisplayName = !string.IsNullOrEmpty(overriddenDisplayName) ? overriddenDisplayName : GroupElementVM.Lang.Name();
        }

        #region ICannotResize Members

        /// <summary>
        /// A minimum of zero in both directions and NaN for both original sizes.
        /// </summary>
        public double MinHeight
        {
            get { return 0; }
        }
        public double MinWidth
        {
            get { return 0; }
        }
        public double OriginalHeight
        {
            get { return double.NaN; }
        }
        public double OriginalWidth
        {
            get { return double.NaN; }
        }

        #endregion

        #region IHandleSettingsUpdatesReportElement Members

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            var formatSettings = settings.GetSettingsSet(GroupElementDefaultSettingsProvider.TEXT_FORMAT_SETTING_KEY);
            // A missing format set leaves the current box format untouched.
            if (formatSettings != null)
            {
                BoxFormatSettings.UpdateSettings(formatSettings);
            }
        }

        public Guid InstanceId { get; private set; }

        #endregion

        #region IHandleInlineEditingReportElement Members

        public void BeginEdit()
        {
            IsEditing = true;
        }

        public void EndEdit()
        {
            IsEditing = false;
        }

        #endregion

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Name()
            {
                string result = _rm.GetString("Name");
                if (result == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Name");
                return result;
            }

            /// <summary>
            /// The base name is this view model's full type name in its own assembly.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement.GroupElementVM", typeof(GroupElementVM).Assembly);
        }

        /// <summary>
        /// Each id in turn is moved to the next front position, so listed children end up first in
        /// the given order and unlisted ones keep their relative order after them. Example: [A,B,C]
        /// with order [C,A] becomes [C,A,B] after C and stays [C,A,B] after A. An id with no
        /// matching container child makes First throw InvalidOperationException.
        /// </summary>
        public void ReorderElements(IEnumerable<ReportElementId> orderOfElements)
        {
            // Lookups use this snapshot; only positions change, so every item in it is still in
            // Elements when it is removed and reinserted.
            List<object> list = Elements.ToList();
            int index = 0;
            using (var elementIterator = orderOfElements.GetEnumerator())
            {
                while (elementIterator.MoveNext())
                {
                    var elementId = elementIterator.Current;
                    var element = list.Select(e => e as IContainerElement)
                                      .First(containerElement => containerElement != null && containerElement.ElementId == elementId);
                    Elements.Remove(element);
                    Elements.Insert(index++, element);
                }
            }
        }
    }
}
