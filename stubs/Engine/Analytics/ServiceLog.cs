// Part of the stand-ins of the outside services (Facebook, Fabric, AppsFlyer, Soomla, ads, IAP,
// analytics, notifications): writes each call they receive to the log as "[Service] call(args)".
using System.Collections;
using System.Linq;
using UnityEngine;

internal static class ServiceLog
{
	internal static void Call(string service, string call, params object[] args)
	{
		Debug.Log("[" + service + "] " + call + "(" + string.Join(", ", args.Select(Format)) + ")");
	}

	static string Format(object value)
	{
		if (value == null) return "null";
		if (value is string) return (string)value;
		if (value is IDictionary)
			return "{" + string.Join(", ", ((IDictionary)value).Keys.Cast<object>().Select(k => Format(k) + ": " + Format(((IDictionary)value)[k]))) + "}";
		if (value is IEnumerable) return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
		return value.ToString();
	}
}
