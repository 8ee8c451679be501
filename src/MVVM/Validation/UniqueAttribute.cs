/*
 * Fails a property when another member of its group holds an equal, non-empty value, unless one of
 * its relaxed group names is shared by every holder of that value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
	public class UniqueAttribute : GroupAttribute
	{
		public UniqueAttribute(string groupName = "", string errorMessage = "The following values are not unique: {0}")
			: base(groupName, errorMessage)
		{
		}

		public override bool IsValid(ValidationProperty property)
		{
			base.IsValid(property);
			LogValidation("Validate unique attribute for {0}", property.Name);
			var group = property.ParentViewModel.ValidationGroups[GroupName];
			var value = property.GetValue();
			// Values flagged by IsNullEmptyOrDefault are left out, and a null value of this
			// property matches no key, so it passes.
			var duplicates = group.IncludedProperties
				.Where(prop => !(prop.GetValue().IsNullEmptyOrDefault()))
				.GroupBy(prop => prop.GetValue(), prop => prop)
				.FirstOrDefault(gr => gr.Key.Equals(value));
			if (duplicates == null || duplicates.Count() < 2)
			{
				LogValidation("No duplicates");
				return true;
			}
			// Maps each of this property's relaxed names to the duplicates carrying it too. For
			// example, if A and B hold the same address and both carry Relaxed("X"), then
			// reverse["X"] is {A, B}, nothing is left over, and the check passes. A third holder C
			// without "X" makes it fail, as does a property with no relaxed names.
			var filter = property.Attributes.OfType<RelaxedAttribute>().Select(attr => attr.RelaxedGroupName);
			var deets = duplicates.ToDictionary(dup => dup, dup => dup.Attributes.OfType<RelaxedAttribute>());
			var reverse = new Dictionary<string, List<ValidationProperty>>();
			foreach (var pair in deets)
			{
				Action<RelaxedAttribute> addToReverse = p =>
				{
						if (filter.Contains(p.RelaxedGroupName))
						{
							if (!reverse.ContainsKey(p.RelaxedGroupName))
							{
								reverse[p.RelaxedGroupName] = new List<ValidationProperty>();
							}
							reverse[p.RelaxedGroupName].Add(pair.Key);
						}
				};
				var list = pair.Value.ToList();
				list.ForEach(addToReverse);
			}
			if (reverse.Where(pair => !duplicates.Except(pair.Value).Any()).Any())
			{
				LogValidation("No duplicates after relaxing");
				return true;
			}
			string[] names = duplicates.Select(prop => prop.DisplayName).ToArray();
			// Lists the display names of every holder of the value, including this property.
			Error = String.Format(ErrorMessage, String.Join(", ", names));
			LogValidation("Failed validation unique attribute for {0}: {1}", property.Name, Error);
			return false;
		}
	}
}
