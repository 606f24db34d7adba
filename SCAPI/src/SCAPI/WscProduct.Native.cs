using System.Runtime.InteropServices;

namespace SCAPI
{
	public partial class WscProduct
	{
		/// <summary>
		/// The name of the product, as registered with WSC
		/// </summary>
		unsafe public string Name
		{
			get { return Marshal.PtrToStringUni(this.pProduct->Name); }
		}

		/// <summary>
		/// Hands the native product back to be freed, once.
		/// </summary>
		unsafe protected virtual void Dispose(bool disposing)
		{
			if (this.pProduct != null)
			{
				NativeMethods.releaseProduct(this.pProduct);
				this.pProduct = null;
			}
		}

		~WscProduct()
		{
			this.Dispose(false);
		}
	}
}
