/*
 * Checks that every overridable variable in the manifest's application data whose name starts with
 * INSTALL_ corresponds to a package that has both package properties and payload properties.
 * Validate joins WixPackageProperties with WixPayloadProperties on their Package attribute to find
 * those packages. ValidateInstallOptions then compares each INSTALL_ name against INSTALL_ plus
 * the upper-cased, XML-safe form of each package name. A variable with no matching package raises
 * InvalidDataException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Jaltatec.Bootstrapper
{
    /// <summary>
    /// Validates the installationoptions in the {application} element in the BA manifest.
    /// </summary>
    public class ApplicationDataValidator
    {
        public void Validate(XElement applicationDataElement)
        {
            // The join yields one package element per matching payload element, so a package with
            // several payloads appears several times; the Distinct call below removes those
            // repeats.
            var packagesProperties = from package in applicationDataElement.Descendants(ZalriVioBA.ManifestNamespace + "WixPackageProperties")
                                     join payload in applicationDataElement.Descendants(ZalriVioBA.ManifestNamespace + "WixPayloadProperties")
                                     on package.Attribute("Package")?.Value equals payload.Attribute("Package")?.Value
                                     select package;

            ValidateInstallOptions(applicationDataElement, packagesProperties.Distinct());
        }

        private static void ValidateInstallOptions(XElement rootElement, IEnumerable<XElement> validPackages)
        {
            // The prefix test is case-sensitive, so a variable named install_x is not checked at
            // all; every overridable variable element must carry a Name attribute.
            var installOptionVariableNames = from elelment in rootElement.Descendants(ZalriVioBA.ManifestNamespace + "WixStdbaOverridableVariable")
                                             where elelment.Attribute("Name").Value.StartsWith("INSTALL_")
                                             select elelment.Attribute("Name").Value;

            foreach (var variablename in installOptionVariableNames)
            {
                // SingleOrDefault throws when two packages map to the same variable name.
                var match = validPackages.SingleOrDefault(package => "INSTALL_" + ZalriVioBA.PackageNameToValidXmlElementName(package.Attribute("Package")?.Value, false).ToUpper() == variablename);
                // Null means no package converts to this name; for example, INSTALL_FOO fails when
                // no package name converts to FOO.
                if (match == null)
                {
                    throw new InvalidDataException(string.Format("No matching package found for installationoption {0}", variablename));
                }
            }
        }
    }
}
