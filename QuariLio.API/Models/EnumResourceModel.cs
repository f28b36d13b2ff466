/*
 * Lists every value of an enum as a pair of its integer value and its display name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuariLio.Common;

namespace QuariLio.API.Models
{
	public class EnumItemResourceModel : IEquatable<EnumItemResourceModel>
	{
		public int Key { get; }
		public string Value { get; }

		public EnumItemResourceModel(int key, string value)
		{
			Key = key;
			Value = value;
		}

		public bool Equals([AllowNull] EnumItemResourceModel other)
		{
			if (other == null)
			{
				return false;
			}

			return Key == other.Key && Value == other.Value;
		}
	}
	
	public class EnumResourceModel<T> where T : struct, IConvertible
	{
		
		/// <summary>
		/// Convert.ToInt32 turns each enum value into its key, so the enum's values must fit in an
		/// int. The text comes from the GetDisplayName extension.
		/// </summary>
		public static List<EnumItemResourceModel> ToList()
		{
			return Enum.GetValues(typeof(T))
				.Cast<T>()
				.Select(
					t => new EnumItemResourceModel(Convert.ToInt32(t), t.GetDisplayName())
				)
				.ToList();
		}
	}
}
