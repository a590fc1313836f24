/*
 * Exception with a fixed message for a category, or one of its subcategories, that transactions
 * still use.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
	public class CategoryInUseException : Exception
	{
		public CategoryInUseException() : base("This category or one of its sub categories is already used in some transactions. Please delete them before.")
		{
		}
	}
}
