using System;

namespace LORVORIX.MPE.DataMapper
{
	/// <summary>
	/// Descripción breve de CategoryNotFoundException.
	/// </summary>
	public class CategoryNotFoundException : Exception
	{
		/// <summary>
		/// Fixed message; callers cannot say which category was missing.
		/// </summary>
		public CategoryNotFoundException() : base("Category not found.")
		{
		}
	}
}
