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
		Module1.AvRegistered = Module1.AsRegistered = Module1.ServiceRunning = true;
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
		Assert.Equal(SCAPI_PRODUCT_STATE.Snoozed, Module1.AvState);
		Assert.Equal(SCAPI_PRODUCT_STATE.Snoozed, Module1.AsState);
		Assert.True(Module1.AvUpToDate && Module1.AsUpToDate);

		Wsc.SetState(ProductState.Expired, false);
		Assert.Equal(SCAPI_PRODUCT_STATE.Off, Module1.AvState);
		Assert.Equal(SCAPI_PRODUCT_STATE.Off, Module1.AsState);
	}

	[Fact]
	public void UnregisterProductRemovesAvAndAs()
	{
		Wsc.UnregisterProduct();
		Assert.False(Wsc.IsProductRegistered("AMSWSC"));
		Assert.Throws<Win32Exception>(() => Wsc.SetState(ProductState.On, true));
	}

	[Fact]
	public void AmswscUpdatesAreRecorded()
	{
		AMSWSC amswsc = new AMSWSC();
		amswsc.UpdateStatus(ProductState.Expired, true);
		amswsc.UpdateSubStatus(ProductSubState.NoAction, ProductSubState.ActionRecommended, ProductSubState.ActionNeeded);
		Assert.Equal(SCAPI_PRODUCT_STATE.Expired, Module1.State);
		Assert.Equal(1, Module1.UpToDate);
		Assert.Equal(WSC_SECURITY_PRODUCT_SUBSTATUS.NoAction, Module1.ScanStatus);
		Assert.Equal(WSC_SECURITY_PRODUCT_SUBSTATUS.ActionRecommended, Module1.SettingsStatus);
		Assert.Equal(WSC_SECURITY_PRODUCT_SUBSTATUS.ActionNeeded, Module1.UpdateStatus);
	}

	[Fact]
	public void AmswscCallAfterShutdownThrows()
	{
		AMSWSC amswsc = new AMSWSC();
		amswsc.PrepareUninstall();
		amswsc.UnregisterRemediation();
		amswsc.ShutdownProtectedService();
		Assert.True(Module1.UninstallPrepared);
		Assert.False(Module1.RemediationRegistered || Module1.ServiceRunning);
		Assert.Equal(1062, Assert.Throws<Win32Exception>(() => amswsc.UpdateStatus(ProductState.On, true)).NativeErrorCode);
	}
}
