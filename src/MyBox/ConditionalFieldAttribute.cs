/*
 * Field-only Unity PropertyAttribute that records the name of a sibling field and a value to
 * compare it with, as AnimationComponent does with its type field.
 */
using System;
using UnityEngine;

namespace MyBox
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ConditionalFieldAttribute : PropertyAttribute
	{
		readonly string _propertyToCheck;
		readonly object _compareValue;

		public ConditionalFieldAttribute(string propertyToCheck, object compareValue = null)
		{
			_propertyToCheck = propertyToCheck;
			_compareValue    = compareValue;
		}
	}
}
