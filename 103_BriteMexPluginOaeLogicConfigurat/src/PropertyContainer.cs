/*
 * Indexes public properties by property id and instance index, walking nested objects by
 * reflection so each marked property in the graph can be reached as an owner-plus-PropertyInfo
 * pair.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Utility;


namespace BriteMex.Plugin.Oae.Logic.Configuration {
	/// <summary>
	/// Keeps the owning object beside its PropertyInfo so the value can be read or written on that
	/// exact instance.
	/// </summary>
	public struct PropertyIdentifier {
		public PropertyIdentifier(object obj, PropertyInfo pi) : this() {
			this.Obj = obj;
			this.Pi = pi;
		}
		public object Obj {
			get;
			private set;
		}
		public PropertyInfo Pi {
			get;
			private set;
		}
	}
	public class PropertyContainer<T> : DoubleDictionary<T, int, PropertyIdentifier> {
		public PropertyContainer(params object[] objects) {
			foreach (object o in objects) {
				this.ExtractProperties(o);
			}
		}

		public override PropertyIdentifier this[T keyOuter, int keyInner] {
			get {
				// A missing inner key is rethrown as IndexOutOfRangeException bounded 0 to
				// Count-1, so three entries report 0 to 2.
				Dictionary<int, PropertyIdentifier> innerDictionary = base[keyOuter];
				try {
					return innerDictionary[keyInner];
				} catch (KeyNotFoundException) {
					IndexOutOfRangeException ex = new IndexOutOfRangeException();
					IndexOutOfRangeEx.MinIndex(ex, 0);
					IndexOutOfRangeEx.MaxIndex(ex, innerDictionary.Count - 1);
					throw ex; ;
				}
			}
			set {
				base[keyOuter, keyInner] = value;
			}
		}

		private void ExtractProperties(object obj) {
			PropertyInfo[] pis = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			foreach (PropertyInfo pi in pis) {
				object[] attributes = pi.GetCustomAttributes(typeof(PropertyIdAttribute), false);
				if (attributes.Length != 0) {
					int index = 0;
					// IIndexable owners supply the inner key, keeping instances that share one id
					// apart; all others use 0.
					if (typeof(IIndexable).IsAssignableFrom(obj.GetType())) {
						index = ((IIndexable)obj).Index;
					}
					this.Add(((IPropertyId<T>)attributes[0]).Id, index, new PropertyIdentifier(obj, pi));
				}
				// Recursion happens whether or not the property is marked. It enters every
				// non-indexer, non-array, non-value-type property whose value is not null.
				if (pi.GetIndexParameters().Length == 0 && (false == pi.PropertyType.IsArray && false == pi.PropertyType.IsValueType)) {
					object value = pi.GetValue(obj, null);
					if (value != null) {
						this.ExtractProperties(value);
					}
				}
			}
		}
	}
}
