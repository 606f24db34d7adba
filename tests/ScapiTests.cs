/*
 * Checks Wsc and AMSWSC by reading the NativeMethods static fields they write. Because those
 * fields are shared across tests, each test asserts only on the fields its own calls set.
 */
using System.ComponentModel;
using SCAPI;
using Xunit;

/// <summary>
/// SCAPI's jobs, through Wsc and AMSWSC on the WSC stand-in. One class: the stand-in's state is shared.
/// </summary>
public class ScapiTests
{
	public ScapiTests()
	{
		// Xunit builds a new instance for each test, so this runs first every time. It restores
		// both providers and the service that earlier tests may have unregistered or stopped.
		NativeMethods.AvRegistered = NativeMethods.AsRegistered = NativeMethods.ServiceRunning = true;
	}

	[Fact]
	public void IsProductRegisteredIgnoresCase()
	{
		Assert.True(Wsc.IsProductRegistered("amswsc"));
		Assert.False(Wsc.IsProductRegistered("other"));
	}

	[Fact]
	public void SetStateReportsAvAndAs()
	{
		Wsc.SetState(ProductState.Snoozed, true);
		Assert.Equal(SCAPI_PRODUCT_STATE.Snoozed, NativeMethods.AvState);
		Assert.Equal(SCAPI_PRODUCT_STATE.Snoozed, NativeMethods.AsState);
		Assert.True(NativeMethods.AvUpToDate && NativeMethods.AsUpToDate);

		Wsc.SetState(ProductState.Expired, false);
		// Expired with upToDate false is expected to reach both providers as Off.
		Assert.Equal(SCAPI_PRODUCT_STATE.Off, NativeMethods.AvState);
		Assert.Equal(SCAPI_PRODUCT_STATE.Off, NativeMethods.AsState);
	}

	[Fact]
	public void UnregisterProductRemovesAvAndAs()
	{
		Wsc.UnregisterProduct();
		Assert.False(Wsc.IsProductRegistered("AMSWSC"));
		// With both providers unregistered, NativeMethods returns E_NOT_FOUND, which is expected
		// as a Win32Exception.
		Assert.Throws<Win32Exception>(() => Wsc.SetState(ProductState.On, true));
	}

	[Fact]
	public void AmswscUpdatesAreRecorded()
	{
		AMSWSC amswsc = new AMSWSC();
		amswsc.UpdateStatus(ProductState.Expired, true);
		amswsc.UpdateSubStatus(ProductSubState.NoAction, ProductSubState.ActionRecommended, ProductSubState.ActionNeeded);
		Assert.Equal(SCAPI_PRODUCT_STATE.Expired, NativeMethods.State);
		// The bool upToDate reaches amswscUpdateStatus as an int, so true is recorded as 1.
		Assert.Equal(1, NativeMethods.UpToDate);
		Assert.Equal(WSC_SECURITY_PRODUCT_SUBSTATUS.NoAction, NativeMethods.ScanStatus);
		Assert.Equal(WSC_SECURITY_PRODUCT_SUBSTATUS.ActionRecommended, NativeMethods.SettingsStatus);
		Assert.Equal(WSC_SECURITY_PRODUCT_SUBSTATUS.ActionNeeded, NativeMethods.UpdateStatus);
	}

	[Fact]
	public void AmswscCallAfterShutdownThrows()
	{
		AMSWSC amswsc = new AMSWSC();
		amswsc.PrepareUninstall();
		amswsc.UnregisterRemediation();
		amswsc.ShutdownProtectedService();
		Assert.True(NativeMethods.UninstallPrepared);
		Assert.False(NativeMethods.RemediationRegistered || NativeMethods.ServiceRunning);
		// 1062 is ERROR_SERVICE_NOT_ACTIVE, which is returned while ServiceRunning is false.
		Assert.Equal(1062, Assert.Throws<Win32Exception>(() => amswsc.UpdateStatus(ProductState.On, true)).NativeErrorCode);
	}
}
