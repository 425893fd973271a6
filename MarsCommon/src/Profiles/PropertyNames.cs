/*
 * Builds a list of property names from lambdas such as _ => _.Name; calls to Property can be
 * chained, and GetNames returns the list.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Mars.Common.Profiles
{
	/// <summary>Collects property names of T from expressions such as _ => _.Name.</summary>
	public class PropertyNames<T>
	{
		private readonly List<string> names = new List<string>();

		internal PropertyNames()
		{
		}

		public PropertyNames<T> Property<TValue>(Expression<Func<T, TValue>> property)
		{
			Expression body = property.Body;
			// A cast or boxing node around the member, as in _ => (object)_.Count, is unwrapped
			// first.
			if (body.NodeType == ExpressionType.Convert)
			{
				body = ((UnaryExpression)body).Operand;
			}
			var member = body as MemberExpression;
			if (member == null)
			{
				throw new ArgumentException("Expected a property access such as _ => _.Name.", "property");
			}
			// Only the last member name is kept, so _ => _.A.B yields B.
			names.Add(member.Member.Name);
			return this;
		}

		public string[] GetNames()
		{
			return names.ToArray();
		}
	}
}
