/*
 * Builds, once at construction, the list of speech normative data sets a user can pick from. Every
 * file configured under the speech norm-data section is loaded into a list headed by a placeholder
 * entry, and the getter returns that same list without reloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.SpeechConfigurationModel.NormData
{
	[RegisterType(typeof(ISpeechNormativeDataProvider))]
	public class SpeechNormativeDataProvider : ISpeechNormativeDataProvider, IGlobalSingletonDependency
	{
		private const string NormDataPath = "SpeechNormData";

		private const string DefaultEntry = "None";

		private List<SpeechNormativeData> _normativeDataList;

		private string[] _normDataOptions;

		private readonly IApplicationDataConfiguration _configuration;

		private readonly ILogger _logger;

		public SpeechNormativeDataProvider(ILogger logger, IApplicationDataConfiguration configuration)
		{
			_logger = logger;
			_configuration = configuration;
			// Loading happens here, so the list exists before any caller asks for it.
			this.LoadNormativeData();
		}

		public List<SpeechNormativeData> GetNormDataOptions()
		{
			return _normativeDataList;
		}

		private void LoadNormativeData()
		{
			try
			{
				_normativeDataList = new List<SpeechNormativeData>();
				// Added first so the placeholder survives an empty configuration or a failure part
				// way through.
				_normativeDataList.Add(GetDefaultEntry());
				var normDataOptions = _configuration.GetConfigurationOptions("SpeechNormData");
				if (normDataOptions == null || normDataOptions.Length == 0)
				{
					return;
				}
				_normDataOptions = new string[normDataOptions.Length];
				for (var index = 0; index < normDataOptions.Length; index++)
				{
					var fileName = normDataOptions[index];
					// The name is the text before the first dot: "Adult.json" gives "Adult".
					var name = fileName.Split('.').FirstOrDefault();
					if (name != null)
					{
						_normDataOptions[index] = name;
					}
					var normativeData = _configuration.GetConfiguration<SpeechNormativeData>("SpeechNormData", fileName);
					// Files that yield no data are skipped rather than listed.
					if (normativeData != null)
					{
						normativeData.Name = name;
						_normativeDataList.Add(normativeData);
					}
				}
			}
			catch (Exception ex)
			{
				// Entries already added stay in the list.
				_logger.WriteError("Unable to load Normative data Details : " + ex);
			}
		}

		private SpeechNormativeData GetDefaultEntry()
		{
			return new SpeechNormativeData(DefaultEntry, null);
		}
	}
}
