namespace NorsaVel.DeepClone
{
	using System;
	using System.Collections;
	using System.Reflection;
	using System.Xml.Serialization;

	public static class Clone
	{
		public static void CopyElements(object output, object input, Type type)
		{
			CopyElements(output, input, type, false);
		}

		public static void CopyElements(object output, object input, Type type, bool ignoreXmlIgnore)
		{
			PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (PropertyInfo propertyInfo in properties)
			{
				bool ignore = false;
				// The XmlIgnore check includes inherited attributes; passing true for
				// ignoreXmlIgnore copies such properties anyway.
				if (propertyInfo.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length > 0 && !ignoreXmlIgnore)
				{
					ignore = true;
				}

				if (propertyInfo.CanRead && propertyInfo.CanWrite && !ignore)
				{
					ParameterInfo[] indexParameters = propertyInfo.GetIndexParameters();
					int indexParamCount = indexParameters.Length;

					if (indexParamCount > 0)
					{
						// Indexers are filled only when the source is enumerable and the indexer
						// takes a single int: element n of the enumeration is written at index n,
						// starting at 0.
						if (input is IEnumerable && indexParamCount == 1 && indexParameters[0].ParameterType == typeof(int))
						{
							int i = 0;
							object[] paramArray = new object[1];
							foreach (object element in (IEnumerable)input)
							{
								paramArray[0] = i++;
								propertyInfo.SetValue(output, element, paramArray);
							}
						}
					}
					else
					{
						object value = propertyInfo.GetValue(input, null);
						propertyInfo.SetValue(output, value, null);
					}
				}
			}
		}

		/// <summary>
		/// Reference types other than string need a public parameterless constructor for Activator.CreateInstance; a
		/// null source throws on GetType.
		/// </summary>
		public static object DeepClone(object objSource)
		{
			// Get the type of source object and create a new instance of that type
			Type typeSource = objSource.GetType();
			object objTarget;

			// A boxed value type is reused as the target, so its writable properties are set on
			// that same box and the source reflects the copy.
			if (typeSource.IsValueType || typeSource.Equals(typeof(string)))
			{
				// Target object has no values. Just use source values
				objTarget = objSource;
			}
			else
			{
				// Create class target object
				objTarget = Activator.CreateInstance(typeSource);
			}

			// Get all properties for the source object type
			PropertyInfo[] propertyInfo = typeSource.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (propertyInfo.Length == 0 && typeSource.IsValueType)
			{
				objTarget = objSource;
			}

			// Assign all source property to target object 1 by 1
			foreach (PropertyInfo propertyInfoLoop in propertyInfo)
			{
				if (propertyInfoLoop.CanWrite)
				{
					ParameterInfo[] indexParameters = propertyInfoLoop.GetIndexParameters();

					// Check to see if the property type is a valuetype or enum (e.g. Int32, double, DateTime, etc) or string
					if (indexParameters.Length == 0 && (propertyInfoLoop.PropertyType.IsValueType || propertyInfoLoop.PropertyType.IsEnum || propertyInfoLoop.PropertyType.Equals(typeof(string))))
					{
						propertyInfoLoop.SetValue(objTarget, propertyInfoLoop.GetValue(objSource, null), null);
					}

					// Property type is IList type
					else if (propertyInfoLoop.PropertyType.GetInterface("IList") != null)
					{
						IList listObjSource = (IList)propertyInfoLoop.GetValue(objSource, null);
						if (listObjSource == null)
						{
							propertyInfoLoop.SetValue(objTarget, null, null);
							continue;
						}
						// The target list is read from the freshly constructed object, so the
						// type's parameterless constructor must create it; a null list here
						// throws.
						IList listObjTarget = (IList)propertyInfoLoop.GetValue(objTarget, null);

						// An empty target list is filled with Add; a prefilled one is overwritten
						// by index, so it needs at least as many slots as the source.
						bool isNew = listObjTarget.Count == 0;
						for (int i = 0; i < listObjSource.Count; i++)
						{
							if (listObjSource[i] == null)
							{
								if (isNew)
								{
									listObjTarget.Add(null);
								}
								else
								{
									listObjTarget[i] = null;
								}
							}
							else
							{
								if (isNew)
								{
									listObjTarget.Add(DeepClone(listObjSource[i]));
								}
								else
								{
									listObjTarget[i] = DeepClone(listObjSource[i]);
								}
							}
						}
					}
					else if (indexParameters.Length > 0)
					{
						if (objSource is IEnumerable && indexParameters.Length == 1 && indexParameters[0].ParameterType == typeof(int))
						{
							int i = 0;
							object[] paramArray = new object[1];
							foreach (object element in (IEnumerable)objSource)
							{
								paramArray[0] = i++;
								// A list made by the parameterless constructor is empty, so its items are added.
								if (objTarget is IList && ((IList)objTarget).Count < i)
								{
									((IList)objTarget).Add(element);
								}
								else
								{
									propertyInfoLoop.SetValue(objTarget, element, paramArray);
								}
							}
						}
					}

					// Property type is object/complex that needs recursion
					else
					{
						object propertyValue = propertyInfoLoop.GetValue(objSource, null);
						// A null reference is copied as null instead of recursing, since DeepClone
						// cannot take null.
						if (propertyValue == null)
						{
							propertyInfoLoop.SetValue(objTarget, null, null);
						}
						else
						{
							propertyInfoLoop.SetValue(objTarget, DeepClone(propertyValue), null);
						}
					}
				}
			}

			return objTarget;
		}
	}
}
