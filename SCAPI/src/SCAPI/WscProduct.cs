/*
 * Wraps a native IProduct pointer held from construction; Dispose runs Dispose(true) and
 * suppresses finalization.
 */
using System;

namespace SCAPI
{
	public partial class WscProduct : IDisposable
	{
		private unsafe IProduct* pProduct;

		public unsafe WscProduct(IProduct* pProduct)
		{
			this.pProduct = pProduct;
		}

		#region IDisposable Members
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
