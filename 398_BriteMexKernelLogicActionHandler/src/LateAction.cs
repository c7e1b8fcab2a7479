/*
 * Defers turning an action into measurement data for a target plugin until that data is first
 * asked for. The action comes either from the shared Noah format or from another plugin that owns
 * it. When owner and target are the same plugin, the data is passed through; otherwise the owner
 * converts it to Noah and the target converts it back. Non-null results are cached, and
 * DataInSharedFormat gives the Noah form used for publishing.
 */
using BriteMex.Kernel.Data.Noah;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using System;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;

namespace BriteMex.Kernel.Logic.ActionHandler
{
    internal class LateAction : IPublishedAction, IAction, IActionWithOwner
    {
        private IAction _action;
        private IPlugin _targetPlugin;
        private IPlugin _ownerPlugin;
        private NoahAction _sharedFormat;
        private IPluginMeasurementData _measurementData;
        private Boolean _canConvert = true; // indicates if the measuredData could be converted from the _action

        private LateAction()
        {
        }

        /// <summary>
        /// Leaves the owner null, which the getters below take to mean that _action is itself a
        /// NoahAction.
        /// </summary>
        internal static LateAction FromNoah(NoahAction nmd, IPlugin targetPlugin)
        {
            return new LateAction { _action = nmd, _targetPlugin = targetPlugin };
        }

        internal static LateAction FromOtherPlugin(EditingAction action, IPlugin targetPlugin)
        {
            return new LateAction { _action = action, _ownerPlugin = action.Owner, _targetPlugin = targetPlugin };
        }

        #region IPublishedAction Members

        public ActionData ActionData
        {
            get { return _action.ActionData; }
        }

        public IPluginMeasurementData MeasurementData
        {
            get
            {
                if (_measurementData == null)
                {
                    // With FromNoah the owner is null, so this branch is taken only when the
                    // target is null too.
                    if (_ownerPlugin == _targetPlugin)
                    {
                        _measurementData = _action.MeasurementData;
                    }
                    else
                    {
                        // ToNoah runs outside the try below, so an exception from the owner's
                        // conversion reaches the caller.
                        var naction = _ownerPlugin == null
                                          ? (NoahAction) _action
                                          : _ownerPlugin.ToNoah(_action);

                        IAction iact = null;
                        try
                        {
                            iact = _targetPlugin.FromNoah(naction);
                            if (iact != null)
                                _measurementData = iact.MeasurementData;
                        }
                        catch (Exception exc)
                        {
                            // A failing FromNoah is logged and swallowed, which leaves the
                            // measurement data null, so the next read tries again.
                            var message =
                                string.Format(
                                    "FromNoah in plugin {0} failed converting data of datatype {1}, owned by {2}",
                                    _targetPlugin, naction.ActionData.ActionId.DataType, _ownerPlugin);
                            OdsTrace.Instance.WriteInfo(message);
                            OdsTrace.Instance.WriteVerbose(string.Format("The exception is {0}", exc));
                        }
                        _canConvert = _measurementData != null;
                    }
                }
                return _measurementData;
            }
        }

        #endregion

        #region IPublishedAction Members


        public NoahAction DataInSharedFormat
        {
            get
            {
                if (_sharedFormat == null)
                {
                    // there should always be an owner
                    if (_ownerPlugin != null)
                    {
                        // A null result from ToNoah is not cached, so it is requested again on the
                        // next read.
                        _sharedFormat = _ownerPlugin.ToNoah(_action);
                    }
                    else
                    {
                        // Without an owner, the action is returned as is when it is a NoahAction,
                        // and nothing is cached.
                        if (_action is NoahAction)
                            return (NoahAction) _action;
                        return null;
                    }
                }

                return _sharedFormat;
            }
        }

        #endregion

        public IPlugin Owner
        {
            get { return _ownerPlugin; }
        }
    }
}
