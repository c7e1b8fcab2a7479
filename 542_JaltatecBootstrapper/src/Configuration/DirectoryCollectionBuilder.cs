/*
 * Turns XML elements that describe editable directories into PathPropertyVariable objects, one per
 * element, taking the Directory, Parent_Directory and DefaultDir attributes as name, parent and
 * default folder. The query is deferred, so elements are only read when the caller enumerates the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class DirectoryCollectionBuilder
    {

        public static IEnumerable<PathPropertyVariable> Build(string packageId,
                                               IEnumerable<System.Xml.Linq.XElement> editableDirectoryElements)
        {

            // If an element lacks any of the three attributes, .Value on the null attribute throws
            // NullReferenceException during enumeration, not when Build returns.
            IEnumerable<PathPropertyVariable> properDictionaryCalls = from e in editableDirectoryElements
                                                                      let dictionary = e.Attribute("Directory")
                                                                      let parent_Directory = e.Attribute("Parent_Directory")
                                                                      let defaultDir = e.Attribute(PropertyAttributeNames.DefaultDir)
                                                                      select
                                                                      new PathPropertyVariable(dictionary.Value, parent_Directory.Value,
                                                                                           defaultDir.Value);

            return properDictionaryCalls;
        }
    }
}
