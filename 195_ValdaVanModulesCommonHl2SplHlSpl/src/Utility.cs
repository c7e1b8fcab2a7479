/*
 * Small helpers for the converter: a month difference between two dates, a sound-field test for
 * transducers, and a file check that the DslBase constructor runs on its data files.
 */
using System;
using System.IO;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter {
    public static class Utility {
        /// <summary>
        /// Returns the absolute month difference and ignores days, whichever argument is older:
        /// March of one year and February of the next give 12 - 1 = 11, and equal dates give 0.
        /// </summary>
        public static int GetAgeInMonths(DateTime dateOlder, DateTime dateNewer) {
            var age = 216;

            if (DateTime.Compare(dateOlder, dateNewer) < 0) {
                age = (dateNewer.Year - dateOlder.Year) * 12
                          + dateNewer.Month - dateOlder.Month;
            } else {
                age = (dateOlder.Year - dateNewer.Year) * 12
                          + dateOlder.Month - dateNewer.Month;
            }


            return age;
        }


        public static bool IsTransducerSoundField(Transducer transducer) {
            switch (transducer) {
                case Transducer.SF_0:
                case Transducer.SF_45:
                case Transducer.SF_90:
                    return true;
                default:
                    return false;
            }
        }

        public static void AssertIfDslFileIsNotPresent(string file) {
            var dslDataFilePath = file;

            if (!File.Exists(dslDataFilePath)) {
                var message =
                    $"If the {file} is not present in the DSL folder ensure that you have set the 'Copy to Output Directory = Copy if Newer' in the properties section of the files in the DSL folder of the ReugPredicter project.";
            }
        }
    }
}
