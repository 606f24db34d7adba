/*
 * Drives Wsc and AMSWSC through a fixed sequence and prints NativeMethods' static fields after
 * each step, so every block shows what the previous call changed. The steps run in order: a
 * registration check, state and sub-status updates, uninstall preparation, service shutdown and
 * unregistering. The run ends with a call that is expected to fail because the protected service
 * has stopped.
 */
using System;
using System.ComponentModel;
using SCAPI;

/// <summary>
/// Runs each of SCAPI's jobs once on the WSC stand-in and prints its state after each.
/// </summary>
class Program
{
	static void Main()
	{
		// A lower-case name is checked against the registered "AMSWSC"; the tests expect this
		// lookup to ignore case.
		Show("registered? " + Wsc.IsProductRegistered("amswsc"));
		Wsc.SetState(ProductState.Expired, true);
		Show("SetState(Expired, true)");
		AMSWSC amswsc = new AMSWSC();
		amswsc.UpdateStatus(ProductState.Snoozed, false);
		Show("UpdateStatus(Snoozed, false)");
		amswsc.UpdateSubStatus(ProductSubState.NoAction, ProductSubState.ActionRecommended, ProductSubState.ActionNeeded);
		Show("UpdateSubStatus(NoAction, ActionRecommended, ActionNeeded)");
		amswsc.PrepareUninstall();
		amswsc.UnregisterRemediation();
		amswsc.ShutdownProtectedService();
		Show("PrepareUninstall, UnregisterRemediation, ShutdownProtectedService");
		Wsc.UnregisterProduct();
		Show("UnregisterProduct; registered? " + Wsc.IsProductRegistered("AMSWSC"));
		try
		{
			// With ServiceRunning false, NativeMethods returns 1062, which is expected to surface
			// here as a Win32Exception carrying that code.
			amswsc.UpdateStatus(ProductState.On, true);
		}
		catch (Win32Exception e)
		{
			Show("UpdateStatus after shutdown: Win32Exception " + e.NativeErrorCode + " " + e.Message);
		}
	}

	/// <summary>
	/// Prints a step and the stand-in's state after it.
	/// </summary>
	static void Show(string step)
	{
		Console.WriteLine("{0}\n  WSC: AV {1} {2} {3}, AS {4} {5} {6}\n  AMSWSC: running {7}, remediation {8}, uninstall {9}, {10} {11}, {12}/{13}/{14}",
			step, NativeMethods.AvRegistered, NativeMethods.AvState, NativeMethods.AvUpToDate, NativeMethods.AsRegistered, NativeMethods.AsState, NativeMethods.AsUpToDate,
			NativeMethods.ServiceRunning, NativeMethods.RemediationRegistered, NativeMethods.UninstallPrepared, NativeMethods.State, NativeMethods.UpToDate,
			NativeMethods.ScanStatus, NativeMethods.SettingsStatus, NativeMethods.UpdateStatus);
	}
}
