using System;
using System.ComponentModel;

namespace SCAPI
{
	/// <summary>
	/// This API is for registering products with the WSC (Windows Security Center).
	/// 
	/// This API enables the products to do the following:
	///   - Register products with WSC
	///   
	///   - Update the products status and health to WSC.
	///   
	///     So, The user can easily see the current status and health of 
	///     all of their registered security products with WSC UI.
	///     
	///     The products status includes 
	///       - On off, snoozed, inconsistent or expired.
	///     
	///     The products health includes
	///       - Up to date or not.
	/// </summary>
	public partial class Wsc
	{
		/// <summary>
		/// Determine whether the product is registerd with WSC
		/// </summary>
		/// <param name="productName"> The product name that will the name of the product</param>
		/// <returns> true, if the product is registered, or false</returns>
		public static bool IsProductRegistered(string productName)
		{
			// Names are compared case-insensitively through ToLower, so "Foo" matches "FOO". A
			// null productName or product name throws once the list has an entry.
			foreach (WscProduct product in GetProducts())
			{
				if (product.Name.ToLower() == productName.ToLower())
				{
					return true;
				}
			}
			
			// Also returned when no product is registered.
			return false;
		}

		/// <summary>
		/// This function cleans up all registration from WSC
		/// </summary>
		public static void UnregisterProduct()
		{
			int hResult;

			// AV is unregistered before AS. If the AV call fails, AS stays registered.
			hResult = NativeMethods.unRegisterAvProduct();
			if (hResult < 0)
			{
				throw new System.ComponentModel.Win32Exception(hResult);
			}
			
			hResult = NativeMethods.unRegisterAsProduct();
			if (hResult < 0)
			{
				throw new System.ComponentModel.Win32Exception(hResult);
			}
		}

		/// <summary>
		/// Update product
		/// </summary>
		/// <param name="state">The state of the product</param>
		/// <param name="upToDate">The status of the product</param>
		unsafe public static void SetState(ProductState state, bool upToDate)
		{
			int hResult;
			// The cast is numeric, so ProductState values must match SCAPI_PRODUCT_STATE. Negative
			// HRESULTs are failures.
			hResult = NativeMethods.updateAvStatus((SCAPI_PRODUCT_STATE) state, upToDate);
			if (hResult < 0)
			{
				throw new System.ComponentModel.Win32Exception(hResult);
			}

			// Expired is reported first, then followed by Off.
			if (state == ProductState.Expired)
			{
				hResult = NativeMethods.updateAvStatus((SCAPI_PRODUCT_STATE) ProductState.Off, upToDate);
			}

			// For states other than Expired this repeats the earlier check.
			if (hResult < 0)
			{
				throw new System.ComponentModel.Win32Exception(hResult);
			}

			// The AS update runs only if every AV update succeeded.
			hResult = NativeMethods.updateAsStatus((SCAPI_PRODUCT_STATE) state, upToDate);
			if (hResult < 0)
			{
				throw new System.ComponentModel.Win32Exception(hResult);
			}

			if (state == ProductState.Expired)
			{
				hResult = NativeMethods.updateAsStatus((SCAPI_PRODUCT_STATE) ProductState.Off, upToDate);
			}

			if (hResult < 0)
			{
				throw new System.ComponentModel.Win32Exception(hResult);
			}
		}
	}
}
