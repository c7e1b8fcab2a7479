/*
 * Loads serialized custom report elements once, at construction, into an in-memory map keyed by
 * the id stored in each element's string settings, and serves lookups, additions and removals from
 * that map. The constructor pulls every string from the file handler, deserializes it with
 * OtoReportSerializer and keeps only elements that carry both the display-name and the id setting.
 * Additions and removals change the map first and then publish an event through the messenger.
 * Within this class the file handler is read only during construction.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Messages.CustomElement;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    [RegisterType(typeof(ICustomElementRepository))]
    public class CustomElementRepository : ICustomElementRepository, ISingletonInScopeDependency
    {
        private readonly ICustomElementFileHandler _customElementFileReader;
        private readonly IMessenger _messenger;
        private readonly ILogger _logger;

        /// <summary>
        /// Property names searched for in an element's StringSetting list; matching uses plain
        /// string equality, so it is exact and case-sensitive.
        /// </summary>
        public const string CUSTOM_ELEMENT_DISPLAYNAME_SETTING_KEY = "CUSTOMELEMENTDISPLAYNAME";
        public const string CUSTOM_ELEMENT_ID_SETTING_KEY = "CUSTOMELEMENTID";

        /// <summary>
        /// Keyed by the id setting's value with the default ordinal string comparer, so ids that
        /// differ only in case are separate entries.
        /// </summary>
        private readonly Dictionary<string, CustomElement> _customElements = new Dictionary<string, CustomElement>();
        private OtoReportSerializer _serializer = new OtoReportSerializer();

        public CustomElementRepository(ICustomElementFileHandler customElementFileHandler, IMessenger messenger, ILogger logger)
        {
            _customElementFileReader = customElementFileHandler;
            _messenger = messenger;
            _logger = logger;
            InitializeElements();
        }

        private void InitializeElements()
        {
            // Strings that fail to deserialize, or that lack a StringSetting list or either
            // setting, are skipped without logging. When several settings share a property name,
            // FirstOrDefault takes the first one.
            foreach (string elemStr in _customElementFileReader.GetCustomElements())
            {
                Element element;
                if (_serializer.TryDeserialize(elemStr, out element))
                {
                    if (element?.StringSetting != null)
                    {
                        var displayNameSetting =
                            element.StringSetting.Where(x => x.Property == CUSTOM_ELEMENT_DISPLAYNAME_SETTING_KEY).FirstOrDefault();
                        var elementId =
                            element.StringSetting.Where(x => x.Property == CUSTOM_ELEMENT_ID_SETTING_KEY).FirstOrDefault();
                        if (displayNameSetting != null && elementId != null)
                        {
                            string displayName = displayNameSetting.Value;
                            string id = elementId.Value;
                            // The first element read with a given id wins; for example, two
                            // strings both carrying id A leave the first in the map and log one
                            // warning for the second.
                            if (!_customElements.ContainsKey(id))
                            {
                                _customElements.Add(id, new CustomElement(id, displayName, element));
                            }
                            else
                            {
                                _logger.WriteWarning($"Custom element found with duplicate Id-{id} which are not visible in ZalriVio Reports");
                            }
                        }
                    }
                }
            }
        }

        public bool TryGetElement(string elementId, out Element e)
        {
            CustomElement element;
            if (_customElements.TryGetValue(elementId, out element))
            {
                e = element.Element;
                return true;
            }
            e = null;
            return false;
        }

        public Dictionary<string, CustomElement> GetAllElements()
        {
            return _customElements;
        }

        public void AddCustomElement(CustomElement element)
        {
            // Dictionary.Add throws ArgumentException for an id already present, so the added
            // event is sent only after the insert succeeds.
            _customElements.Add(element.Id, element);
            _messenger.Send(new CustomElementAddedEvent(element.Id, element.Name));
        }

        public void DeleteCustomElement(string elementId, string fileName)
        {
            // Remove does not throw when the id is absent, so the deleted event is sent either
            // way; fileName is used only to build the event.
            _customElements.Remove(elementId);
             _messenger.Send(new CustomElementDeletedEvent(elementId, fileName));
        }

    }

    public class CustomElement
    {
        public string Id { get; private set; }

        public string Name { get; private set; }

        public Element Element { get; private set; }

        public CustomElement(string id, string name, Element element)
        {
            this.Id = id;
            this.Name = name;
            this.Element = element;
        }
    }
}
