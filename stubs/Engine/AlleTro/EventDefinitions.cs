// Stand-in for the game maker's analytics library (AlleTro.Analytics): EventDefinitions builds the
// parameters of the game's analytics events for real. The game sends them itself (AnalyticsManager).
// In the game this library was compiled with the game's scripts and named the game's types
// (WarehouseItemType, Currency, IAPValidationResult); here, in the engine stand-in, those are taken
// as type parameters, and the validation result is the game's own enum found by its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlleTro.Analytics
{
	public static class EventDefinitions
	{
		public class TutorialEventDefinition
		{
			public int Tutorial;
			public string Action;
			/// <summary>A format string: {0} takes how the player moved on ("Free" or "Wait").</summary>
			public string Label;
		}

		/// <summary>The event of a tutorial frame: action "Tutorial{n}", label "Frame{f}_{0}".</summary>
		public static TutorialEventDefinition GetTutorialEventDef(int tutorial, int frame)
		{
			return new TutorialEventDefinition { Tutorial = tutorial, Action = "Tutorial" + tutorial, Label = "Frame" + frame + "_{0}" };
		}

		// Currency parameters are flat pairs: currency name, then amount.
		public static string[] GetMoneyParams(long amount) { return new[] { "Money", amount.ToString() }; }
		public static string[] GetDiamondParams(long amount) { return new[] { "Diamonds", amount.ToString() }; }

		/// <summary>Money or diamonds by the game's Currency (its Premium value is diamonds).</summary>
		public static string[] GetCurrencyParams<TCurrency>(long amount, TCurrency currency)
		{
			return currency.ToString() == "Premium" ? GetDiamondParams(amount) : GetMoneyParams(amount);
		}

		public static string[] GetWarehouseItemParams<TItem>(Dictionary<TItem, int> items)
		{
			return items.SelectMany(i => new[] { i.Key.ToString(), i.Value.ToString() }).ToArray();
		}

		/// <summary>One balance-change event per currency or item spent, keyed by it: category,
		/// subcategory, item, currency and amount.</summary>
		public static Dictionary<string, Dictionary<string, string>> CreatePurchaseParams(string category, string subCategory, string item, string[] currencyParams)
		{
			var events = new Dictionary<string, Dictionary<string, string>>();
			for (int i = 0; i + 1 < currencyParams.Length; i += 2)
				events[currencyParams[i]] = new Dictionary<string, string>
				{
					{ "category", category }, { "subcategory", subCategory }, { "item", item },
					{ "currency", currencyParams[i] }, { "amount", currencyParams[i + 1] }
				};
			return events;
		}

		/// <summary>The receipt validator's HTTP status as the game's IAPValidationResult: 200 Validated,
		/// another 4xx NotValidated (the receipt was refused), anything else ServerError.</summary>
		public static dynamic GetValidationResult(string responseCode)
		{
			string name = responseCode == "200" ? "Validated"
				: responseCode != null && responseCode.StartsWith("4") ? "NotValidated" : "ServerError";
			var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("IAPValidationResult")).First(t => t != null);
			return Enum.Parse(type, name);
		}
	}
}
