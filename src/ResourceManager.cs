using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads each resource from the engine's Resources once and hands out the cached object after
/// (a path that found nothing is tried again on the next call).
/// </summary>
public static class ResourceManager
{
	private static Dictionary<string, Object> resources = new Dictionary<string, Object>();

	public static Object GetResource(string sPath)
	{
		Object resource;
		if (!resources.TryGetValue(sPath, out resource) || resource == null)
		{
			resource = Resources.Load(sPath);
			resources[sPath] = resource;
		}
		return resource;
	}

	public static Object GetResource(string sPath, System.Type type)
	{
		// The type is part of the key, so one path loaded as two types is two entries.
		string sKey = sPath + "|" + type.FullName;
		Object resource;
		if (!resources.TryGetValue(sKey, out resource) || resource == null)
		{
			resource = Resources.Load(sPath, type);
			resources[sKey] = resource;
		}
		return resource;
	}
}
