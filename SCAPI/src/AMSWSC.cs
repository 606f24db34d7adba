using System;
using System.ComponentModel;

public delegate void LogCallback(Int32 logLevel, string message);

public class AMSWSC
{
	/// <summary>
	/// Public and possibly null. Nothing in this class invokes it.
	/// </summary>
	public LogCallback _logCallback;

	/// <summary>
	/// Prepare for removal of AMSWSCSelfProtect service
	/// </summary>
 	public void ShutdownProtectedService()
	{
		// Unlike Wsc, any nonzero result counts as failure here, including positive success codes.
		int hResult = NativeMethods.amswscShutdownProtectedService();
		if (hResult != 0)
		{
			throw new System.ComponentModel.Win32Exception(hResult);
		}
	}
 	
	/// <summary>
	/// Unregister AMSWSC as a security remediation solution
	/// </summary>
 	public void UnregisterRemediation()
	{
		int hResult = NativeMethods.amswscUnregisterRemediation();
		if (hResult != 0)
		{
			throw new System.ComponentModel.Win32Exception(hResult);
		}
	}

	/// <summary>
	/// Update product state and health
	/// </summary>
	/// <param name="state">The state of the product</param>
	/// <param name="upToDate">The status of the product</param>
	public void UpdateStatus(SCAPI.ProductState state, bool upToDate)
	{
		// The native call takes 1 or 0 instead of a bool.
		int hResult = NativeMethods.amswscUpdateStatus((SCAPI_PRODUCT_STATE) state, upToDate?1: 0);
		if (hResult != 0)
		{
			throw new System.ComponentModel.Win32Exception(hResult);
		}
	}

	/// <summary>
	/// Update product sub states
	/// </summary>
	/// <param name="scanStatus">Status of on demand scanning</param>
	/// <param name="settingsStatus">Status of configuration settings</param>
	/// <param name="updateStatus">Status of engine updates</param>
 	public void UpdateSubStatus(SCAPI.ProductSubState scanStatus, SCAPI.ProductSubState settingsStatus, SCAPI.ProductSubState updateStatus)
	{
		// Each value is cast numerically, so ProductSubState must match
		// WSC_SECURITY_PRODUCT_SUBSTATUS.
		int hResult = NativeMethods.amswscUpdateSubStatus((WSC_SECURITY_PRODUCT_SUBSTATUS) scanStatus, (WSC_SECURITY_PRODUCT_SUBSTATUS) settingsStatus, (WSC_SECURITY_PRODUCT_SUBSTATUS)updateStatus);
		if (hResult != 0)
		{
			throw new System.ComponentModel.Win32Exception(hResult);
		}
	}

 	/// <summary>
	/// Prepare product for uninstall
	/// </summary>
 	public void PrepareUninstall()
	{
		int hResult = NativeMethods.amswscPrepareUninstall();
		if (hResult != 0)
		{
			throw new System.ComponentModel.Win32Exception(hResult);
		}
	}
}
