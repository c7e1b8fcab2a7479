/*
 * Declares a cloneable contract for option objects that can be initialized from another object and
 * compared with one, each operation also offering an overload with an extra flag.
 */
using System;


using RemPlugin = BriteMex.Plugin.Rem;
using Rem200_1 = BriteMex.Data.RemHit.Rem200_1;
using Rem200_3 = BriteMex.Data.RemHit.Rem200_3;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Plugin.Rem.DataTypes
{
	/// <summary>
	/// Define a base class for Selections and Options.
	/// </summary>
	public interface IBaseOptions : ICloneable
	{
		void Initialize(object initialObject);
        void Initialize(object initialObject, bool ignoreXmlIgnore);

		bool Equals(object obj);
        bool Equals(object obj, bool ignoreXmlIgnore);
    }
}
