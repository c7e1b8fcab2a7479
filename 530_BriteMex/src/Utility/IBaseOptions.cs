/*
 * Defines options that can be cloned and loaded from another instance's values.
 */
using System;

namespace BriteMex.Utility {
    public interface IBaseOptions: ICloneable {
        void Initialize(object initialObject);
        void Initialize(object initialObject, bool ignoreXmlIgnore);
    }
}
