/*
 * Looks up resource strings by key on demand and caches each result, fallback text included. Each
 * key reaches a ResourceManager at most once per provider.
 */
using System;
using System.Collections.Generic;
using System.Resources;

namespace IxbeVel.Hit.Interface
{
	public class StringResourceProvider
	{
		private Type _resourceType;
		private Dictionary<string, string> _resourceStrings;

		public StringResourceProvider(Type resourceType)
		{
			_resourceType = resourceType;
		}

		public string GetString(string value)
		{
			EnsureResources(value);
			return _resourceStrings[value];
		}

		private void EnsureResources(string resourceKey)
		{
			if (_resourceStrings == null)
			{
				_resourceStrings = new Dictionary<string, string>();
			}

			if (!_resourceStrings.ContainsKey(resourceKey))
			{
				// Created anew for each key that is not yet cached.
				var resourceManager = new ResourceManager(_resourceType);

				try
				{
					var resource = resourceManager.GetString(resourceKey);
					if (string.IsNullOrEmpty(resource))
					{
						// Empty or missing resources cache the fixed text "Not translated " with
						// its trailing space, not the key.
						resource = "Not translated ";
					}

					_resourceStrings.Add(resourceKey, resource);
				}
				catch
				{
					_resourceStrings.Add(resourceKey, "No resource available");
				}
			}
		}
	}
}
