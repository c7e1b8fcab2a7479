/*
 * Turns XML elements that describe post-install actions into action objects for one package,
 * keeping the element order. For each element, the factory creates an action from the package id
 * and the Index attribute. Executable, Arguments and IsEnabled are then copied from the
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Jaltatec.Bootstrapper.Configuration
{
    internal sealed class PiaCollectionBuilder
    {
        private readonly PostinstallActionViewModelFactroy _factroy;

        public PiaCollectionBuilder(PostinstallActionViewModelFactroy factroy)
        {
            _factroy = factroy;
        }

        public List<IPostInstallAction> Build(string packageId, IQueryable<XElement> elements)
        {
            var result = new List<IPostInstallAction>();

            foreach (var element in elements)
            {
                var pia = GetPia(packageId, element);
                result.Add(pia);
            }

            return result;
        }

        private IPostInstallAction GetPia(string packageId, XElement element)
        {
            // A missing Index passes null, which Convert.ToInt32 turns into 0. A non-numeric value
            // throws.
            var index = Convert.ToInt32(element.Attribute("Index")?.Value);

            var pia = _factroy.Create(packageId, index);

            pia.Executable = element.Attribute("Executable")?.Value;
            pia.Arguments = element.Attribute("Arguments")?.Value;

            var enabled = element.Attribute("IsEnabled")?.Value;
            // A missing IsEnabled gives false. Text other than true or false, in any letter case,
            // throws.
            pia.IsEnabled = Convert.ToBoolean(enabled);

            return pia;
        }
    }
}
