/*
 * Turns the stored configuration and each side's current test data into curve visibilities, curve
 * colors and a test list for the meatal response graph. Initialize stores the configuration and
 * two unresolved controller parameters, and it must run before UpdateData. UpdateData resolves the
 * controller for the requested side on first use and caches it. The two Parse methods read only
 * the stored configuration. They match setting keys to MeatalCurve by name and return null when
 * the configuration they need is absent.
 */
using Jalvetro.Framework.DI.LazyResolve.Interface;
using IxbeVel.Oae.CommonOaePresentation.Interface;
using IxbeVel.Oae.CommonOaePresentation.ViewModel.MeatalResponseGraph;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.SeConfigurationModel.Interface;
using IxbeVel.Oae.TePresentation.Interface;
using IxbeVel.Oae.TeSeModel.Interface.SeOae;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Oae.CommonOaePresentation.ViewModel.ModelFactory
{
    public class SeOaeMeatalResponseModel : IMeatalResponseModel
    {
        #region Variables

        private readonly ILogger _logger;

        /// <summary>
        /// Set only by Initialize; while it is null, both Parse methods return null.
        /// </summary>
        private ISeConfigurationModel _seConfiguration;
        /// <summary>
        /// Cached controllers. Each is filled from its optional parameter on the first UpdateData
        /// call for its side and reused after that.
        /// </summary>
        private ICurrentTeController<SeOaeLId> _currentSeOaeLeftController;
        private ICurrentTeController<SeOaeRId> _currentSeOaeRightController;
        private IOptionalParameter<ICurrentTeController<SeOaeLId>> _optionalCurrentSeOaeLeftController;
        private IOptionalParameter<ICurrentTeController<SeOaeRId>> _optionalCurrentSeOaeRightController;

        #endregion

        public bool IsInitialized { get; private set; }

        #region Constructor

        public SeOaeMeatalResponseModel(ILogger logger)
        {
            _logger = logger;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calling this again replaces the stored arguments. Controllers already cached by
        /// UpdateData stay in use, because UpdateData resolves a side only while its field is null.
        /// </summary>
        public void Initialize(ISeConfigurationModel seConfiguration, IOptionalParameter<ICurrentTeController<SeOaeLId>> currentSeOaeLeftController, IOptionalParameter<ICurrentTeController<SeOaeRId>> currentSeOaeRightController)
        {
            _seConfiguration = seConfiguration;
            _optionalCurrentSeOaeLeftController = currentSeOaeLeftController;
            _optionalCurrentSeOaeRightController = currentSeOaeRightController;

            IsInitialized = true;
        }

        public Dictionary<MeatalCurve, bool> ParseWysiWygSettingsForCurveVisibility(OaeViewMode viewMode)
        {
            Dictionary<MeatalCurve, bool> wysiWygCurveVisibilities = new Dictionary<MeatalCurve, bool>();

            // Both sides' visibility must be present even though only one is read. The view
            // settings are checked through the IConfigurationModel<ViewSettingsCategory> view of
            // the same object. Any missing part gives null, not an empty dictionary.
            if (_seConfiguration != null && ((IConfigurationModel<ViewSettingsCategory>)_seConfiguration).Configuration != null && _seConfiguration.SeConfiguration != null && _seConfiguration.SeConfiguration.CurveVisibilityLeft != null && _seConfiguration.SeConfiguration.CurveVisibilityRight != null)
            {
                SeConfigurationModel.Interface.ISeCurveVisibility visibility = null;
                // A view mode other than Left or Right leaves visibility null, so the result is an
                // empty, non-null dictionary.
                switch (viewMode)
                {
                    case OaeViewMode.Left:
                        visibility = _seConfiguration.SeConfiguration.CurveVisibilityLeft;
                        break;
                    case OaeViewMode.Right:
                        visibility = _seConfiguration.SeConfiguration.CurveVisibilityRight;
                        break;
                }

                if (visibility != null)
                {
                    foreach (var curveVisibility in visibility)
                    {
                        MeatalCurve curve;
                        // Keys are matched to MeatalCurve by their text, ignoring case, and keys
                        // that match no curve are skipped. If two keys name the same curve, for
                        // example keys that differ only in case, Add throws.
                        if (Enum.TryParse<MeatalCurve>(curveVisibility.Key.ToString(), true, out curve))
                        {
                            wysiWygCurveVisibilities.Add(curve, curveVisibility.Value);
                        }
                        
                    }
                }
            } else
            {
                return null;
            }

            return wysiWygCurveVisibilities;
        }

        public ICurveColors ParseWysiWygSettingsForCurveColors()
        {
            ICurveColors wysiWygCurveColors = new CurveColors();

            // Colors are not split by side, so no view mode is needed. A missing configuration or
            // color table gives null.
            if (_seConfiguration != null && _seConfiguration.SeConfiguration != null && _seConfiguration.SeConfiguration.CurveColors != null)
            {
                foreach (var color in _seConfiguration.SeConfiguration.CurveColors)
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
            // A new list is made on each call. It stays empty for an unknown view mode or when the
            // side has no current data.
            List<MeatalTest> meatalTests = new List<MeatalTest>();

            switch (viewMode)
            {
                case OaeViewMode.Left:
                    // Resolve runs only while nothing is cached. If Initialize has not run, the
                    // optional parameter is null and this line throws.
                    _currentSeOaeLeftController = _currentSeOaeLeftController ?? _optionalCurrentSeOaeLeftController.Resolve();

                    if (_currentSeOaeLeftController.CurrentTeSeData != null)
                    {
                        // Each test keeps only its curve id and meatal response, in the order the
                        // controller lists the tests.
                        meatalTests.AddRange(_currentSeOaeLeftController.CurrentTeSeData.Tests.Select(x => new MeatalTest(x.CurveId, x.MeatalResponse)));
                    }
                    break;

                case OaeViewMode.Right:
                    // Same lazy resolve as the left side, using a separate cache, so resolving one
                    // side never resolves the other.
                    _currentSeOaeRightController = _currentSeOaeRightController ?? _optionalCurrentSeOaeRightController.Resolve();

                    if (_currentSeOaeRightController.CurrentTeSeData != null)
                    {
                        meatalTests.AddRange(_currentSeOaeRightController.CurrentTeSeData.Tests.Select(x => new MeatalTest(x.CurveId, x.MeatalResponse)));
                    }

                    break;
            }

            return meatalTests;
        }

        #endregion
    }
}
