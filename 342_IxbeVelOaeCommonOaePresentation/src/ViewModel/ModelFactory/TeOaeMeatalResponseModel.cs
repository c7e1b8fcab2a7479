/*
 * Builds curve visibilities, curve colors and a test list for the meatal response graph from the
 * stored configuration and each side's current test data. Initialize must run first: it stores the
 * configuration and the two unresolved controller parameters. UpdateData resolves a side's
 * controller the first time that side is asked for and keeps it. The Parse methods depend only on
 * the configuration. They translate setting keys into MeatalCurve values by name and give null
 * when the configuration is absent.
 */
using Jalvetro.Framework.DI.LazyResolve.Interface;
using IxbeVel.Oae.CommonOaePresentation.Interface;
using IxbeVel.Oae.CommonOaePresentation.ViewModel.MeatalResponseGraph;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TeConfigurationModel.Interface;
using IxbeVel.Oae.TePresentation.Interface;
using IxbeVel.Oae.TeSeModel.Interface.TeOae;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Oae.CommonOaePresentation.ViewModel.ModelFactory
{
    public class TeOaeMeatalResponseModel : IMeatalResponseModel
    {
        #region Variables

        private readonly ILogger _logger;

        /// <summary>
        /// Assigned only in Initialize. Both Parse methods return null while it is still null.
        /// </summary>
        private ITeConfigurationModel _teConfiguration;
        /// <summary>
        /// Filled on the first UpdateData call for the matching side and reused by later calls.
        /// </summary>
        private ICurrentTeController<TeOaeLId> _currentTeOaeLeftController;
        private ICurrentTeController<TeOaeRId> _currentTeOaeRightController;
        private IOptionalParameter<ICurrentTeController<TeOaeLId>> _optionalCurrentTeOaeLeftController;
        private IOptionalParameter<ICurrentTeController<TeOaeRId>> _optionalCurrentTeOaeRightController;

        #endregion

        public bool IsInitialized { get; private set; }

        #region Constructor

        public TeOaeMeatalResponseModel(ILogger logger)
        {
            _logger = logger;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Repeated calls replace the stored values, but a controller already cached by UpdateData
        /// is kept.
        /// </summary>
        public void Initialize(ITeConfigurationModel teConfiguration, IOptionalParameter<ICurrentTeController<TeOaeLId>> currentTeOaeLeftController, IOptionalParameter<ICurrentTeController<TeOaeRId>> currentTeOaeRightController)
        {
            _teConfiguration = teConfiguration;
            _optionalCurrentTeOaeLeftController = currentTeOaeLeftController;
            _optionalCurrentTeOaeRightController = currentTeOaeRightController;

            IsInitialized = true;
        }
        
        public Dictionary<MeatalCurve, bool> ParseWysiWygSettingsForCurveVisibility(OaeViewMode viewMode)
        {
            Dictionary<MeatalCurve, bool> wysiWygCurveVisibilities = new Dictionary<MeatalCurve, bool>();
            
            // Both visibility tables are required even though only the one for the chosen side is
            // read. If any part is missing, the method returns null instead of an empty
            // dictionary.
            if (_teConfiguration != null && _teConfiguration.Configuration != null && _teConfiguration.Configuration.CurveVisibilityLeft != null && _teConfiguration.Configuration.CurveVisibilityRight != null)
            {
                TeConfigurationModel.Interface.TeCurveVisibility visibility = null;
                // Any view mode besides Left and Right leaves visibility null, which yields an
                // empty dictionary rather than null.
                switch (viewMode)
                {
                    case OaeViewMode.Left:
                        visibility = _teConfiguration.Configuration.CurveVisibilityLeft;
                        break;
                    case OaeViewMode.Right:
                        visibility = _teConfiguration.Configuration.CurveVisibilityRight;
                        break;
                }

                if (visibility != null)
                {
                    foreach(var curveVisibility in visibility)
                    {
                        MeatalCurve curve;
                        // A key is kept only if its text names a MeatalCurve, ignoring case. Two
                        // keys that resolve to the same curve make Add throw.
                        if (Enum.TryParse<MeatalCurve>(curveVisibility.Key.ToString(), true, out curve))
                        {
                            wysiWygCurveVisibilities.Add(curve, curveVisibility.Value);
                        }
                    }
                }
            }
            else
            {
                return null;
            }

            return wysiWygCurveVisibilities;
        }

        public ICurveColors ParseWysiWygSettingsForCurveColors()
        {
            ICurveColors wysiWygCurveColors = new CurveColors();

            // The color table is shared by both sides, so it is read in full without a view mode.
            // Null comes back when the configuration or table is missing.
            if (_teConfiguration != null && _teConfiguration.Configuration != null && _teConfiguration.Configuration.CurveColor != null)
            {
                foreach (var color in _teConfiguration.Configuration.CurveColor)
                {
                    MeatalCurve curve;
                    if (Enum.TryParse<MeatalCurve>(color.Key.ToString(), true, out curve))
                    {
                        wysiWygCurveColors.Add(curve, color.Value);
                    }
                }
            }
            else
            {
                return null;
            }

            return wysiWygCurveColors;
        }

        public List<MeatalTest> UpdateData(OaeViewMode viewMode)
        {
            // A new list is returned on every call. It is empty when the side has no current data
            // or the view mode is neither Left nor Right.
            List<MeatalTest> meatalTests = new List<MeatalTest>();

            switch (viewMode)
            {
                case OaeViewMode.Left:
                    // Resolve is called only while nothing is cached. Without a prior Initialize,
                    // the optional parameter is null and this throws.
                    _currentTeOaeLeftController = _currentTeOaeLeftController ?? _optionalCurrentTeOaeLeftController.Resolve();

                    if (_currentTeOaeLeftController.CurrentTeSeData != null)
                    {
                        // Copies each test's curve id and meatal response into a MeatalTest,
                        // keeping the controller's order.
                        meatalTests.AddRange(_currentTeOaeLeftController.CurrentTeSeData.Tests.Select(x => new MeatalTest(x.CurveId, x.MeatalResponse)));
                    }
                    break;

                case OaeViewMode.Right:
                    // The right side is cached separately, so it is resolved only when Right is
                    // first requested.
                    _currentTeOaeRightController = _currentTeOaeRightController ?? _optionalCurrentTeOaeRightController.Resolve();

                    if (_currentTeOaeRightController.CurrentTeSeData != null)
                    {
                        meatalTests.AddRange(_currentTeOaeRightController.CurrentTeSeData.Tests.Select(x => new MeatalTest(x.CurveId, x.MeatalResponse)));
                    }
                    break;
            }

            return meatalTests;
        }

        #endregion
    }
}
