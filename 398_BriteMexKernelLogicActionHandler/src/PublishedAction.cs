/*
 * Exposes an action that knows its owning plugin, for publishing. ActionData and MeasurementData
 * pass straight through, and the Noah form is computed once through the owner.
 */
using BriteMex.Kernel.Data.Noah;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.Logic.ActionHandler
{
    public class PublishedAction : IPublishedAction, IAction
    {
        private readonly IActionWithOwner _actionWithOwner;
        private NoahAction _sharedFormat = null;

        public PublishedAction(IActionWithOwner actionWithOwner)
        {
            _actionWithOwner = actionWithOwner;
        }

        #region IPublishedAction Members

        public ActionData ActionData
        {
            get { return _actionWithOwner.ActionData; }
        }

        public NoahAction DataInSharedFormat
        {
            get
            {
                if (_sharedFormat == null)
                {
                    // there should always be an owner
                    if (_actionWithOwner.Owner != null)
                    {
                        // The wrapped object is cast to IAction for ToNoah, so an object that is
                        // not an IAction throws here; a null result is not cached and is requested
                        // again next time.
                        _sharedFormat = _actionWithOwner.Owner.ToNoah((IAction) _actionWithOwner);
                    }
                    else
                    {
                        // Without an owner, a wrapped NoahAction is returned itself and is not
                        // cached.
                        if (_actionWithOwner is NoahAction)
                            return (NoahAction) _actionWithOwner;
                        return null;
                    }
                }

                return _sharedFormat;
            }
        }

        public IPluginMeasurementData MeasurementData
        {
            get { return _actionWithOwner.MeasurementData; }
        }

        #endregion
    }
}
