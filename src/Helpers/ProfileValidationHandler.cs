/*
 * Keeps the list of validation entries as JSON in the JsonValidationProfiles setting. Reading
 * falls back to a built-in set of eight entries on an empty, unreadable or null value. Every read
 * goes back to the settings, and writing or resetting stores the whole list at once.
 */
using System.Collections.Generic;
using MobileScan.Interfaces;
using MobileScan.Models;
using MobileScan.Properties;
using Newtonsoft.Json;

namespace MobileScan.Helpers
{
	public class ProfileValidationHandler
	{
		public static List<IProfileValidation> ReadProfileValidations()
		{
			var list = new List<IProfileValidation>(InitializeValidations());

			var json = (string)Settings.Default["JsonValidationProfiles"];
			if (!string.IsNullOrWhiteSpace(json))
			{
				try
				{
					// Each entry is read through ProfileValidationConverter, which picks the type by
					// its Name; a read failure falls back to the built-in set.
					list = JsonConvert.DeserializeObject<List<IProfileValidation>>(json);
				}
				catch
				{
					list = new List<IProfileValidation>(InitializeValidations());
				}
			}

			// Covers the JSON literal null, for which DeserializeObject returns null.
			return list ?? new List<IProfileValidation>(InitializeValidations());
		}

		public static void WriteProfileValidations(List<IProfileValidation> list)
		{
			var json = JsonConvert.SerializeObject(list);
			Settings.Default["JsonValidationProfiles"] = json;
			Settings.Default.Save();
		}

		public static void ResetProfileValidations()
		{
			var list = InitializeValidations();
			var json = JsonConvert.SerializeObject(list);
			Settings.Default["JsonValidationProfiles"] = json;
			Settings.Default.Save();
		}

		public static List<IProfileValidation> GetProfileValidations()
		{
			// There is no caching, so every call parses the stored JSON again.
			return ReadProfileValidations();
		}

		public static List<IProfileValidation> InitializeValidations()
		{
			// Ids run from 1 to 8, and the Names matter as well, since GetDefaultProfiles looks
			// entries up by Name.
			return new List<IProfileValidation>
			{
				new NoProfileValidation
				{
					Id = 1,
					Name = "No Validation"
				},
				new SwissPaymentsCodeProfileValidation
				{
					Id = 2,
					Name = "SwissPaymentsCode"
				},
				new JsonProfileValidation
				{
					Id = 3,
					Name = "JSON"
				},
				new XmlProfileValidation
				{
					Id = 4,
					Name = "XML"
				},
				new CsvValidationProfile
				{
					Id = 5,
					Name = "CSV"
				},
				new LineFormatValidationProfile
				{
					Id = 6,
					Name = "Line"
				},
				new RegexProfileValidation
				{
					Id = 7,
					Name = "REGEX"
				},
				new EsrProfileValidation
				{
					Id = 8,
					Name = "ESR"
				}
			};
		}
	}
}
