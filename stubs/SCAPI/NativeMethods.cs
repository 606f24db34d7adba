using System;
using System.Runtime.InteropServices;

// Stand-in for SCAPI's native half, which talks to Windows Security Center (WSC) and to the
// AMSWSCSelfProtect protected service. Neither exists off Windows, so this keeps their state
// in the public static fields below.

public enum SCAPI_PRODUCT_STATE { On, Off, Snoozed, Expired }

public enum WSC_SECURITY_PRODUCT_SUBSTATUS { NotSet, NoAction, ActionRecommended, ActionNeeded }

/// <summary>
/// A product registered with WSC, as handed out in unmanaged memory.
/// </summary>
public struct IProduct
{
	/// <summary>
	/// The product name, a null-terminated UTF-16 string.
	/// </summary>
	public IntPtr Name;
}

public static class NativeMethods
{
	/// <summary>
	/// HRESULT_FROM_WIN32(ERROR_NOT_FOUND)
	/// </summary>
	const int E_NOT_FOUND = unchecked((int)0x80070490);
	const int ERROR_SERVICE_NOT_ACTIVE = 1062;

	public static string ProductName = "AMSWSC";
	public static bool AvRegistered = true, AsRegistered = true;
	public static SCAPI_PRODUCT_STATE AvState, AsState;
	public static bool AvUpToDate, AsUpToDate;

	public static bool ServiceRunning = true, RemediationRegistered = true, UninstallPrepared;
	public static SCAPI_PRODUCT_STATE State;
	public static int UpToDate;
	public static WSC_SECURITY_PRODUCT_SUBSTATUS ScanStatus, SettingsStatus, UpdateStatus;

	public static int updateAvStatus(SCAPI_PRODUCT_STATE state, bool upToDate) => Provider(AvRegistered, () => { AvState = state; AvUpToDate = upToDate; });

	public static int updateAsStatus(SCAPI_PRODUCT_STATE state, bool upToDate) => Provider(AsRegistered, () => { AsState = state; AsUpToDate = upToDate; });

	public static int unRegisterAvProduct() => Provider(AvRegistered, () => AvRegistered = false);

	public static int unRegisterAsProduct() => Provider(AsRegistered, () => AsRegistered = false);

	/// <summary>
	/// Records a change to a WSC provider; an HRESULT.
	/// </summary>
	static int Provider(bool registered, Action record)
	{
		if (!registered)
		{
			return E_NOT_FOUND;
		}
		record();
		return 0;
	}

	public static int amswscShutdownProtectedService() => Service(() => ServiceRunning = false);

	public static int amswscUnregisterRemediation() => Service(() => RemediationRegistered = false);

	public static int amswscUpdateStatus(SCAPI_PRODUCT_STATE state, int upToDate) => Service(() => { State = state; UpToDate = upToDate; });

	public static int amswscUpdateSubStatus(WSC_SECURITY_PRODUCT_SUBSTATUS scanStatus, WSC_SECURITY_PRODUCT_SUBSTATUS settingsStatus, WSC_SECURITY_PRODUCT_SUBSTATUS updateStatus) => Service(() => { ScanStatus = scanStatus; SettingsStatus = settingsStatus; UpdateStatus = updateStatus; });

	public static int amswscPrepareUninstall() => Service(() => UninstallPrepared = true);

	/// <summary>
	/// Records a change to the protected service; a Win32 error code.
	/// </summary>
	static int Service(Action record)
	{
		if (!ServiceRunning)
		{
			return ERROR_SERVICE_NOT_ACTIVE;
		}
		record();
		return 0;
	}

	/// <summary>
	/// One product per registered provider, AV and AS.
	/// </summary>
	public static int getProductCount() => (AvRegistered ? 1 : 0) + (AsRegistered ? 1 : 0);

	public static unsafe IProduct* getProduct(int index)
	{
		IProduct* pProduct = (IProduct*)Marshal.AllocHGlobal(sizeof(IProduct));
		pProduct->Name = Marshal.StringToHGlobalUni(ProductName);
		return pProduct;
	}

	public static unsafe void releaseProduct(IProduct* pProduct)
	{
		Marshal.FreeHGlobal(pProduct->Name);
		Marshal.FreeHGlobal((IntPtr)pProduct);
	}
}
