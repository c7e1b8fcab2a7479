/*
 * Model identifiers bound to one ear: FreeStyleLId always passes Ear.Left and FreeStyleRId always
 * passes Ear.Right to ModelIdWithEarSide, along with a module Guid.
 */
using System;
using System.Runtime.Serialization;

using IxbeVel.Hit.Interface;

namespace IxbeVel.Hit.FreeStyleModel.Interface
{
    [DataContract]
    public class FreeStyleLId : ModelIdWithEarSide
    {
        /// <summary>
        /// Both this constructor and CreateId draw a new random Guid on each call, so they give
        /// equivalent results.
        /// </summary>
        public FreeStyleLId() : this(Guid.NewGuid()) { }

        public FreeStyleLId(Guid moduleId) : base(moduleId, Ear.Left) { }

        public static FreeStyleLId CreateId()
        {
            return new FreeStyleLId(Guid.NewGuid());
        }
    }

    [DataContract]
    public class FreeStyleRId : ModelIdWithEarSide
    {
        public FreeStyleRId() : this(Guid.NewGuid()) { }

        public FreeStyleRId(Guid moduleId) : base(moduleId, Ear.Right) { }

        public static FreeStyleRId CreateId()
        {
            return new FreeStyleRId(Guid.NewGuid());
        }
    }
}
