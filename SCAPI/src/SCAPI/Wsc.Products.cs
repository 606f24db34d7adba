namespace SCAPI
{
	public partial class Wsc
	{
		/// <summary>
		/// Get the products registered with WSC
		/// </summary>
		/// <returns>One product per registration; disposing the list releases them</returns>
		unsafe public static WscProductList GetProducts()
		{
			WscProductList products = new WscProductList();
			int count = NativeMethods.getProductCount();
			for (int i = 0; i < count; i++)
			{
				products.Add(new WscProduct(NativeMethods.getProduct(i)));
			}
			return products;
		}
	}
}
