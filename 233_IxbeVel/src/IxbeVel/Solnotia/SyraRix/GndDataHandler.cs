/*
 * Parses a session XML string into action objects and answers queries over them. Load must run
 * first: it rebuilds the action list, links each action to the others with the same group key,
 * passes the document to the session data object, marks data available and sends a change event
 * carrying Id. GetActions and GetActionGroupsContaining read the list that the last Load built.
 * The second can also cluster actions that lack a group key by their action times.
 */
using NorsaVel.DataStorage.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using IxbeVel.Solnotia.SyraRix.Interface;

namespace IxbeVel.Solnotia.SyraRix
{
    [RegisterType(typeof(ISolnotiaDataHandler))]
    [RegisterType(typeof(ISolnotiaActionSupplier))]
    public class GndDataHandler : ISolnotiaDataHandler, IGlobalSingletonDependency, ISolnotiaActionSupplier
    {
        private readonly IMutableGndSessionData _sessionDataSupplier;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Cleared and refilled by every Load and never reassigned, so a sequence already returned
        /// by GetActions changes with it.
        /// </summary>
        private readonly List<GndActionData> _actions;
        private readonly ILogger _logger;

        public Guid Id { get; private set; }
        /// <summary>
        /// Becomes true after the first Load that parses and never returns to false.
        /// </summary>
        public bool IsDataAvailable { get; private set; }

        public ISolnotiaSessionData SessionData { get { return _sessionDataSupplier; } }

        public GndDataHandler(IMessenger messenger, IMutableGndSessionData sessionDataSupplier, ILogger logger)
        {
            Id = Guid.NewGuid();
            IsDataAvailable = false;
            _messenger = messenger;
            _sessionDataSupplier = sessionDataSupplier;
            _actions = new List<GndActionData>();
            _logger = logger;
        }

        public IEnumerable<ISolnotiaActionData> GetActions()
        {
            return _actions;
        }

        /// <summary>
        /// Buckets the actions whose DataType is listed by their GroupId. Actions without a parsed
        /// group share the key DateTime.MinValue, and that bucket is returned whole unless
        /// allowedGroupingByActionTime asks to split it by time.
        /// </summary>
        public IEnumerable<IActionGroup> GetActionGroupsContaining(IEnumerable<DataType> dataTypes, bool allowedGroupingByActionTime = false,
            TimeSpan groupingTimeTolerance = new TimeSpan())
        {
            var actionGroups = new Dictionary<DateTime, ActionGroup>();
            foreach (var action in _actions.Where(x => dataTypes.Contains(x.DataType)))
            {
                if (!actionGroups.ContainsKey(action.GroupId))
                {
                    actionGroups[action.GroupId] = new ActionGroup(action.GroupId);
                }
                actionGroups[action.GroupId].Add(action);
            }

            if (actionGroups.ContainsKey(DateTime.MinValue))
            {
                if (allowedGroupingByActionTime)
                {
                    // Since the grouping didn't fill actions into groups by group id, as the older amap to noah, we'll try to combine the 0-Ids by time
                    if (groupingTimeTolerance == new TimeSpan())
                    {
                        // The parameter default is a zero span, so passing zero explicitly also
                        // gets 30 seconds.
                        groupingTimeTolerance = new TimeSpan(0, 0, 30);  // Default of 30 seconds
                    }

                    // The MinValue bucket is copied out and removed, and the time-keyed groups
                    // built below take its place.
                    var rogueActionData = new List<ISolnotiaActionData>();
                    rogueActionData.AddRange(actionGroups[DateTime.MinValue].Actions);
                    actionGroups.Remove(DateTime.MinValue);

                    while (rogueActionData.Any())
                    {
                        var actionCandidate = rogueActionData.First();

                        // Create new group
                        actionGroups[actionCandidate.ActionTime] = new ActionGroup(actionCandidate.ActionTime);
                        rogueActionData.Remove(actionCandidate);

                        foreach (var actionData in rogueActionData.ToList())
                        {
                            // Both bounds are strict and are measured from the candidate only, not
                            // chained. With 30 seconds and times 10:00:00, 10:00:20, 10:00:30 and
                            // 10:00:45, the first candidate takes only 10:00:20. 10:00:30 sits on
                            // the bound, so it starts the next group and takes 10:00:45.
                            if (actionCandidate.ActionTime + groupingTimeTolerance > actionData.ActionTime && 
                                actionCandidate.ActionTime - groupingTimeTolerance < actionData.ActionTime)
                            {
                                actionGroups[actionCandidate.ActionTime].Add(actionData);
                            }
                        }

                        // Placed members leave the pool so that no action joins two groups; the
                        // candidate is added after them, last in its group.
                        foreach (var groupedActionData in actionGroups[actionCandidate.ActionTime].Actions)
                        {
                            rogueActionData.Remove(groupedActionData);
                        }
                        actionGroups[actionCandidate.ActionTime].Add(actionCandidate);
                    }
                }
            }
            return actionGroups.Values;
        }

        /// <summary>
        /// If both parse attempts throw, the exception leaves before _actions is touched, so the
        /// previous actions, session data and flag stay as they were.
        /// </summary>
        public void Load(string xmlStringData)
        {
            XDocument xdoc;
            StringReader stringReader = null;

            try
            {
                stringReader = new StringReader(xmlStringData);
                xdoc = XDocument.Load(stringReader);
            }
            catch (XmlException ex)
            {
                // The first parse rejects characters outside the XML character range, so a lenient
                // retry follows.
                _logger.WriteError(String.Format("Failed to read xml file, it may be due to invalid characters in xml file. {0}", ex.Message));
                _logger.WriteInfo("Trying to load xml file with Xml reader setting [CheckCharacters = false]");
                // Can be caused by invalid Xml characters that are accepted by NoahPro.
                // Try to load with XmlReader settings CheckCharacters = false fixes the issue, but we run the risk to be able to parse invalid xml elements, the babies is thrown out with the bathwater.

                stringReader = new StringReader(xmlStringData);
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.CheckCharacters = false;
                using (var reader = XmlReader.Create(stringReader, settings))
                {
                    xdoc = XDocument.Load(reader);
                }
            }
            finally
            {
                if (stringReader != null)
                {
                    stringReader.Close();
                    stringReader.Dispose();
                }
            }


            _actions.Clear();
            // Matches the local name only, so Action elements in any namespace and at any depth
            // are taken, nested ones too.
            var actions = xdoc.Descendants().Where(p => p.Name.LocalName == "Action");
            if (actions != null)
            {
                foreach (var action in actions)
                {
                    if (action != null)
                    {
                        var gndActionData = InterpreteActionXml(action);

                        // Referenced actions stay outside _actions, so they take no part in
                        // grouping or in GetActions.
                        gndActionData.ReferencedActions = GndReferencedActions(action);

                        _actions.Add(gndActionData);
                    }
                }
            }

            // Runs only after the list is complete, since each action's group partners come from
            // the whole list.
            UpdateGroupedActions(_actions);

            IsDataAvailable = true;
            if (xdoc != null)
                _sessionDataSupplier.Update(xdoc);

            _messenger.Send(new SuppliedDataChangedEvent(Id));
        }

        /// <summary>
        /// Makes one GndActionData per ActionData element under the first ReferencedActions
        /// descendant, or returns an empty list. GndActionData searches only descendants, so the
        /// ActionData element's own ActionGroup attribute does not become its GroupId; only a
        /// nested ActionData would supply one.
        /// </summary>
        private List<GndActionData> GndReferencedActions(XElement action)
        {
            var referencesList = new List<GndActionData>();
            var actionReferences = action.Descendants().Where(p => p.Name.LocalName == "ReferencedActions")
                .FirstOrDefault();
            if (actionReferences != null)
            {
                var referencedActions = actionReferences.Descendants().Where(p => p.Name.LocalName == "ActionData");
                foreach (var referencedAction in referencedActions)
                {
                    referencesList.Add(InterpreteActionXml(referencedAction));
                }
            }
            return referencesList;
        }

        private void UpdateGroupedActions(List<GndActionData> actions)
        {
            // Create a dictionary to make group look up faster.
            Dictionary<DateTime, List<ISolnotiaActionData>> actionGroupDictionary = new Dictionary<DateTime, List<ISolnotiaActionData>>();
            // Fill dictionary
            foreach (var action in actions)
            {
                var groupId = action.GroupId;
                if (actionGroupDictionary.ContainsKey(groupId))
                {
                    actionGroupDictionary[groupId].Add(action);
                }
                else
                {
                    actionGroupDictionary[groupId] = new List<ISolnotiaActionData>() { action };
                }
            }

            // Iterate original list, and update explicitly the GroupedActions with remaining actions
            foreach (var actionData in actions)
            {
                var groupId = actionData.GroupId;
                // The lazy Where over the shared bucket compares references, so each action sees
                // its group minus itself, and all MinValue actions count as one group.
                actionData.GroupedActions = actionGroupDictionary[actionData.GroupId].Where(x => x != actionData);
            }
        }

        private GndActionData InterpreteActionXml(XElement actionAsXml)
        {
            return new GndActionData(actionAsXml);
        }
    }
}
