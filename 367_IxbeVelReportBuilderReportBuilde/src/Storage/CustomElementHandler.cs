/*
 * Turns selected report elements into reusable custom elements and places stored ones back into
 * the current report. Saving builds an Element from either one element or a temporary group made
 * from several, asks the user for a name, and tags the element with that name and a fresh id. It
 * then writes the XML through the file handler under that name and adds the element to the
 * repository. Loading and settings migration look the element up in the repository by id and hand
 * it to the model loader. Deletion arrives as a DeleteElementEvent on the messenger, is confirmed
 * by the user, and removes the file before the repository entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Messages.CustomElement;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    [RegisterType(typeof(ICustomElementHandler))]
    [GenerateLangText("DeleteWarning_DisplayName", "Warning")]
    [GenerateLangText("DeleteWarning_Description", "Are you sure you want to delete this element?")]
    public class CustomElementHandler : ICustomElementHandler, ISingletonInScopeDependency
    {
        private readonly ICurrentReportDocument _currentReportDocument;
        private readonly IModelLoader _modelLoader;
        private readonly ICustomElementRepository _customElementRepository;
        private readonly IModelSaver _modelSaver;
        private readonly ICustomElementFileHandler _customElementFileHandler;
        private readonly IGroupElementDefaultSettingsProvider _groupDefaultSettingsProvider;
        private readonly IObjectFactory<ICustomElementSaveDialogVM> _customElementSaveDialogVMFactory;
        private readonly IDialogService _dialogService;

        public CustomElementHandler(
            ICurrentReportDocument currentReportDocument,
            IModelLoader modelLoader,
            ICustomElementRepository customElementRepository,
            IModelSaver modelSaver,
            ICustomElementFileHandler customElementFileHandler,
            IGroupElementDefaultSettingsProvider groupDefaultSettings,
            IObjectFactory<ICustomElementSaveDialogVM> customElementSaveDialogVMFactory,
            IDialogService dialogService,
            IMessenger messenger)
        {
            _currentReportDocument = currentReportDocument;
            _modelLoader = modelLoader;
            _customElementRepository = customElementRepository;
            _modelSaver = modelSaver;
            _customElementFileHandler = customElementFileHandler;
            _groupDefaultSettingsProvider = groupDefaultSettings;
            _customElementSaveDialogVMFactory = customElementSaveDialogVMFactory;
            _dialogService = dialogService;

            // The subscription is made in the constructor, so deletions requested elsewhere reach
            // this instance as soon as it exists.
            messenger.Register<DeleteElementEvent>(this, HandleDeleteElementEvent);
        }

        private void HandleDeleteElementEvent(DeleteElementEvent ev)
        {
            DeleteElement(ev.Id, ev.Name);
        }

        /// <summary>
        /// Returns false when the id is unknown or maps to null. With addToFlow, the element keeps
        /// its stored coordinates and the loader is told to place it in the flow. Otherwise, the
        /// drop point is written into X and Y before loading.
        /// </summary>
        public bool TryLoadElement(string elementId,
            TransactionId transactionId,
            ReportPageId pageId,
			double x,
			double y,
            bool addToFlow = false)
        {
            Element element;
            if (_customElementRepository.TryGetElement(elementId, out element)
                && element != null)
            {
                if (addToFlow)
                {
                    _modelLoader.LoadElement(element, _currentReportDocument.ReportDocument, transactionId, pageId, true);
                }
                else
                {
	                element.X = x;
	                element.Y = y;
                    _modelLoader.LoadElement(element, _currentReportDocument.ReportDocument, transactionId, pageId);
                }
                
                return true;
            }
            return false;
        }

	    /// <summary>
	    /// Uses the same lookup as TryLoadElement but does not load anything. Null covers both an
	    /// unknown id and a null stored entry.
	    /// </summary>
	    public Element TryGetElement(string elementId)
	    {
		    Element element;
		    if(_customElementRepository.TryGetElement(elementId, out element) && element != null)
				return element;

			return null;
	    }

	    /// <summary>
	    /// Reads the settings of the given element and passes them through the loader's migration,
	    /// without any repository lookup.
	    /// </summary>
	    public ReportElementSettingsVO MigrateSubElementSettings(Element e)
	    {
			var elementSettings = _modelLoader.LoadSettings(e);
			return _modelLoader.MigrateSettings(elementSettings);
		}

	    /// <summary>
	    /// Returns null for an unknown id. Otherwise it does the same as MigrateSubElementSettings
	    /// on the stored element.
	    /// </summary>
	    public ReportElementSettingsVO MigrateCustomElementSettings(string elementId)
	    {
			Element element;
			if (_customElementRepository.TryGetElement(elementId, out element)
				&& element != null)
			{
				var elementSettings = _modelLoader.LoadSettings(element);
				return _modelLoader.MigrateSettings(elementSettings);
			}

			return null;
		}
	    

		/// <summary>
		/// Returns false only when the user cancels the naming dialog. The Element is built before
		/// the dialog opens, but nothing is written to disk or to the repository on cancel.
		/// </summary>
		public bool SaveElement(IEnumerable<ReportElementId> elements)
        {
            //check if group element or not
            Element element;

            // A single selection is saved as is, with X and Y reset to 0, so that loading it later
            // places it at the drop point.
            if (elements.Count() == 1)
            {
                var reportElementModel = 
	                (IReportElementModel)_currentReportDocument.ReportDocument.GetElementById(elements.FirstOrDefault());
                element = _modelSaver.SaveElement(reportElementModel);
                element.X = element.Y = 0;
            }
            else
            {
                double x, y;
                // Several elements are wrapped in a new group model at the position the document
                // reports for them. If no position can be found, an InvalidOperationException is
                // thrown before any dialog appears.
                if(_currentReportDocument.ReportDocument.TryGetPositionForGroup(elements, out x, out y))
                {
                    IReportElementModelInternal groupElement =
                        new ReportElementModel(new ReportElementId(), "JalvetroReportBuilder.ElementDefinitions.GroupElement", x, y, true);
                    foreach (var id in elements)
                    {
                        var elementModel = (IReportElementModelInternal)_currentReportDocument.ReportDocument.GetElementById(id);
                        groupElement.AddElement(elementModel);
                    }

                    element = _modelSaver.SaveElement(groupElement, _groupDefaultSettingsProvider.GetDefaultSettings());
                    // Sub-element positions are made relative to the group origin. For example,
                    // with the group at (100, 50), a child at (130, 70) is stored at (30, 20).
                    if (element.SubElement != null)
                    {
                        foreach (var e in element.SubElement)
                        {
                            if (e != null)
                            {
                                e.X = e.X - x;
                                e.Y = e.Y - y;
                            }
                        }
                    }
                }
                else
                {
                    throw new InvalidOperationException("Not able to get position of group element when saving custom element");
                }
            }

            var vm = _customElementSaveDialogVMFactory.CreateInstance();
            _dialogService.ShowDialog(vm);

            // Any result other than Cancel or OK skips the file and repository steps but still
            // returns true.
            if (vm.DialogResult == JalvetroMessageBoxResult.Cancel)
            {
                return false;
            }
            else if (vm.DialogResult == JalvetroMessageBoxResult.OK)
            {
                //Add CustomElementId and save file
                string xml;
                // The settings are tagged before serialization so that the written XML carries the
                // display name and id. If TrySerialize fails, no file is written, but the element
                // is still added to the repository under the new id.
                var id = AddCustomElementSettings(element, vm.ElementName);
                var serializer = new OtoReportSerializer();
                if (serializer.TrySerialize(element, out xml))
                {
                    _customElementFileHandler.SaveCustomElement(vm.ElementName, xml);
                }


                // The repository entry is keyed by the generated id, while the file on disk is
                // named after the display name the user entered.
                _customElementRepository.AddCustomElement(new CustomElement(id, vm.ElementName, element));
            }

            return true;
        }

	    /// <summary>
	    /// The repository entry is removed only when the user answers Yes and the file handler
	    /// reports that the file existed and was deleted.
	    /// </summary>
	    private void DeleteElement(string elementId, string fileName)
	    {
		    if (_dialogService.ShowMessageBox(Lang.DeleteWarning_DisplayName(), Lang.DeleteWarning_Description(), JalvetroMessageBoxButtons.YesNo) == JalvetroMessageBoxResult.Yes)
		    {
			    if (_customElementFileHandler.DeleteCustomElement(fileName))
			    {
				    _customElementRepository.DeleteCustomElement(elementId,fileName);
			    }
		    }
		}

        /// <summary>
        /// Rebuilds the string settings without any earlier CUSTOMELEMENTDISPLAYNAME or
        /// CUSTOMELEMENTID entries, leaving two free slots at the end. It fills those slots with
        /// the name and a new GUID string and returns the GUID. For example, five settings that
        /// include an old CUSTOMELEMENTID keep four entries; the new array has six slots and the
        /// new entries land at indices 4 and 5. When there are no settings, the array holds only
        /// the two new entries.
        /// </summary>
        private string AddCustomElementSettings(Element e, string elementName)
        {
            var currentCount = 0;
            //add custom element setting to e
            if (e.StringSetting != null)
            {
                var tempList = new List<StringSetting>(currentCount + 2);

                for(var i = 0; i < e.StringSetting.Count(); i++)
                {
                    if (!e.StringSetting[i].Property.Equals("CUSTOMELEMENTDISPLAYNAME") && !e.StringSetting[i].Property.Equals("CUSTOMELEMENTID"))
                    {
                        tempList.Add(new StringSetting()
			            {
				            Property = e.StringSetting[i].Property,
				            Value = e.StringSetting[i].Value
			            });
                    }
                }

                tempList.TrimExcess();
                currentCount = tempList.Count();
                var temp = new StringSetting[tempList.Count + 2];
                tempList.CopyTo(temp, 0);
                e.StringSetting = temp;
            }
            else
            {
                e.StringSetting = new StringSetting[2];
            }


	        var customElementDisplayNameSetting = new StringSetting()
	                                              {
		                                              Property = "CUSTOMELEMENTDISPLAYNAME",
		                                              Value = elementName
	                                              };

	        var customElementIdSetting = new StringSetting()
	                                     {
		                                     Property = "CUSTOMELEMENTID",
		                                     Value = Guid.NewGuid().ToString()
	                                     };

	        e.StringSetting[currentCount] = customElementDisplayNameSetting;
	        e.StringSetting[currentCount + 1] = customElementIdSetting;

            return customElementIdSetting.Value;
        }

	    [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Resources are looked up under the class's full name. Each accessor throws
            /// InvalidOperationException when its key is missing instead of returning null.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.ReportBuilder.ReportBuilder.Storage.CustomElementHandler",
                typeof(CustomElementHandler).Assembly);
    
            public static string DeleteWarning_DisplayName()
            {
                var val = _rm.GetString("DeleteWarning_DisplayName");
                if (val == null)
                    throw new InvalidOperationException(
                        "Could not find string resource with key: DeleteWarning_DisplayName");
                return val;
            }

            public static string DeleteWarning_Description()
            {
                var val = _rm.GetString("DeleteWarning_Description");
                if (val == null)
                    throw new InvalidOperationException(
                        "Could not find string resource with key: DeleteWarning_Description");
                return val;
            }
        }
    }
}
