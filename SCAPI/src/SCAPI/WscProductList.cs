/*
 * A list of WscProduct wrappers that disposes each contained product when the list itself is
 * disposed.
 */
using System;
using System.Collections.Generic;

namespace SCAPI
{
	/// <summary>
	/// The collection list of dotnet WscProduct
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	public class WscProductList : List<WscProduct>, IDisposable
	{
		internal WscProductList()
		{
		}

		#region IDisposable Members
		private void DisposeAll()
		{
			foreach (WscProduct product in this)
			{
				product.Dispose();
			}
		}

		/// <summary>
		/// When disposing is false, contained products are left untouched; only the explicit
		/// Dispose path releases them.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.DisposeAll();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
