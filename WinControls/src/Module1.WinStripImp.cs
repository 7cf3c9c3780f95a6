/*
 * Bridges a native strip record to its managed WinForms strips. The record is reached through a
 * WinStripImp pointer and read at fixed byte offsets: the ints at 24 and 28 hold GCHandle values
 * for a collapsed and an expanded BaseStrip, the int at 20 holds a CommonMixerStrip pointer, and
 * the byte at 36 holds an expansion flag. Most methods decode both handles and apply the same
 * action to each strip whose Target is non-null, so either strip may be absent. The holder helpers
 * at the end create, retarget, read and free the GCHandles that such slots store, and a handle
 * must be allocated before its Target is read and freed only once.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Core;
using MixerFront;
using WinControls;

internal partial class Module1
{
	/// <summary>
	/// With a null mixer nothing happens; otherwise each strip that exists is handed to the mixer
	/// for removal, the collapsed one first.
	/// </summary>
	internal unsafe static void RemoveStrips(WinStripImp* pWinStrip, MixerWindow pMixer)
	{
		if (pMixer != null)
		{
			// Rebuilds the GCHandle from the raw int at byte offset 24 so the collapsed strip
			// object can be reached from native memory.
			GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
			if (collapsedStrip.Target != null)
			{
				pMixer.RemoveStrip((BaseStrip)collapsedStrip.Target);
			}
			// The expanded strip lives in the handle stored at byte offset 28, four bytes after
			// the collapsed one.
			GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
			if (expandedStrip.Target != null)
			{
				pMixer.RemoveStrip((BaseStrip)expandedStrip.Target);
			}
		}
	}

	/// <summary>
	/// Both strips get the same tooltip truck, each paired with its own ToolTip from BaseStrip.
	/// </summary>
	internal unsafe static void SetStripTooltips(WinStripImp* pWinStrip, CommonTooltipTruck* pCommonTooltipTruck)
	{
		BaseStrip baseStrip;
		GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
		if (collapsedStrip.Target != null)
		{
			baseStrip = (BaseStrip)collapsedStrip.Target;
			baseStrip.Sack().SetTooltips(pCommonTooltipTruck, baseStrip.ToolTip);
		}
		GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
		if (expandedStrip.Target != null)
		{
			baseStrip = (BaseStrip)expandedStrip.Target;
			baseStrip.Sack().SetTooltips(pCommonTooltipTruck, baseStrip.ToolTip);
		}
	}

	internal unsafe static void ApplySoloState(WinStripImp* pWinStrip, SoloState.SoloState state)
	{
		GetControlSack(pWinStrip).SetSoloState(state);
	}

	internal unsafe static void ApplyMuteState(WinStripImp* pWinStrip, MuteState.MuteState state)
	{
		GetControlSack(pWinStrip).SetMuteState(state);
	}

	/// <summary>
	/// nRot is passed through unchanged to select which continuous control the sack reads; the
	/// sticky-point and setter helpers below route it the same way.
	/// </summary>
	internal unsafe static double GetContinuousValue(WinStripImp* pWinStrip, int nRot)
	{
		return GetControlSack(pWinStrip).GetUserContinuousValue(nRot);
	}

	internal unsafe static void SetContinuousValue(WinStripImp* pWinStrip, int nRot, double dVal)
	{
		GetControlSack(pWinStrip).SetUserContinuousValue(nRot, dVal);
	}

	internal unsafe static void SetContinuousStickyPoint(WinStripImp* pWinStrip, int nRot, double dVal)
	{
		GetControlSack(pWinStrip).SetUserContinuousControlStickyPoint(nRot, dVal);
	}

	/// <summary>
	/// Updates the disc button on every strip present, then records the state in the byte at offset
	/// 36, which SelectStrip later reads to decide which strip gets focus.
	/// </summary>
	internal unsafe static void SetDiscExpanded(WinStripImp* pWinStrip, [MarshalAs(UnmanagedType.U1)] bool bExpanded)
	{
		GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
		if (collapsedStrip.Target != null)
		{
			((BaseStrip)collapsedStrip.Target).Sack().SetDiscButtonState(bExpanded);
		}
		GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
		if (expandedStrip.Target != null)
		{
			((BaseStrip)expandedStrip.Target).Sack().SetDiscButtonState(bExpanded);
		}
		*(bool*)((byte*)pWinStrip + 36) = bExpanded;
	}

	/// <summary>
	/// Chooses the operation from the live keyboard modifiers, not from event data. With no Ctrl or
	/// Shift the result stays TrackExpand, and Alt alone changes nothing.
	/// </summary>
	internal unsafe static MixerStripExpansionOperation GetExpansionOperation(WinStripImp* pWinStrip, [MarshalAs(UnmanagedType.U1)] bool bRequestedExpansionState)
	{
		MixerStripExpansionOperation mixerStripExpansionOperation = MixerStripExpansionOperation.TrackExpand;
		bool altPressed = (Control.ModifierKeys & Keys.Alt) != Keys.None;
		if ((Control.ModifierKeys & Keys.Control) != Keys.None)
		{
			// Under Ctrl, Alt takes priority; without Alt the requested state decides, so Ctrl
			// with a collapse request gives ExpandDemarcTracksByCategory.
			mixerStripExpansionOperation = (altPressed ? MixerStripExpansionOperation.MasterTrackExpansionForSelectedTracks : ((!bRequestedExpansionState) ? MixerStripExpansionOperation.ExpandDemarcTracksByCategory : MixerStripExpansionOperation.ExpandAllTracks));
		}
		// Shift is tested after Ctrl and overwrites its result, so Ctrl+Shift with no Alt and a
		// false request yields MasterChannelDemarcExpansion.
		if ((Control.ModifierKeys & Keys.Shift) != Keys.None)
		{
			mixerStripExpansionOperation = (altPressed ? MixerStripExpansionOperation.MasterGroupExpansionForSelectedTracks : ((!bRequestedExpansionState) ? MixerStripExpansionOperation.MasterChannelDemarcExpansion : MixerStripExpansionOperation.MasterExpandAllGroups));
		}
		return mixerStripExpansionOperation;
	}

	internal unsafe static void SelectStrip(WinStripImp* pWinStrip)
	{
		// A non-zero flag at offset 36, as stored by SetDiscExpanded, focuses the expanded strip;
		// otherwise the collapsed one is focused.
		if (*((byte*)pWinStrip + 36) != 0)
		{
			GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
			if (expandedStrip.Target != null)
			{
				((Control)expandedStrip.Target).Select();
			}
		}
		else
		{
			GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
			if (collapsedStrip.Target != null)
			{
				((Control)collapsedStrip.Target).Select();
			}
		}
	}

	internal unsafe static void HideStrips(WinStripImp* pWinStrip)
	{
		GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
		if (collapsedStrip.Target != null)
		{
			((Control)collapsedStrip.Target).Hide();
		}
		GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
		if (expandedStrip.Target != null)
		{
			((Control)expandedStrip.Target).Hide();
		}
	}

	/// <summary>
	/// When both strips exist, exactly one ends up shown: the expanded strip for true, the
	/// collapsed strip for false.
	/// </summary>
	internal unsafe static void ShowStripsForExpansion(WinStripImp* pWinStrip, [MarshalAs(UnmanagedType.U1)] bool bExpanded)
	{
		GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
		if (collapsedStrip.Target != null)
		{
			if (bExpanded)
			{
				((Control)collapsedStrip.Target).Hide();
			}
			else
			{
				((Control)collapsedStrip.Target).Show();
			}
		}
		GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
		if (expandedStrip.Target != null)
		{
			if (bExpanded)
			{
				((Control)expandedStrip.Target).Show();
			}
			else
			{
				((Control)expandedStrip.Target).Hide();
			}
		}
	}

	internal unsafe static void SetDiscVisibility(WinStripImp* pWinStrip, [MarshalAs(UnmanagedType.U1)] bool bShow)
	{
		GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
		if (collapsedStrip.Target != null)
		{
			((BaseStrip)collapsedStrip.Target).Sack().SetDiscButtonVisibility(bShow);
		}
		GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
		if (expandedStrip.Target != null)
		{
			((BaseStrip)expandedStrip.Target).Sack().SetDiscButtonVisibility(bShow);
		}
	}

	/// <summary>
	/// Returns 0.0 when the strip for the requested state is missing; otherwise the integer pixel
	/// Height converted to double.
	/// </summary>
	internal unsafe static double GetStripHeight(WinStripImp* pWinStrip, [MarshalAs(UnmanagedType.U1)] bool bExpanded)
	{
		double height = 0.0;
		if (!bExpanded)
		{
			GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
			if (collapsedStrip.Target != null)
			{
				height = ((Control)collapsedStrip.Target).Height + 0.0;
			}
		}
		else
		{
			GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
			if (expandedStrip.Target != null)
			{
				height = ((Control)expandedStrip.Target).Height + 0.0;
			}
		}
		return height;
	}

	internal unsafe static void PositionStrip(WinStripImp* pWinStrip, double dY, [MarshalAs(UnmanagedType.U1)] bool bExpanded)
	{
		GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
		if (collapsedStrip.Target != null || GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28))).Target != null)
		{
			// The scroll offset is taken from the collapsed strip's parent, and only if that
			// parent is a ScrollableControl.
			ScrollableControl scrollableControl = ((Control)collapsedStrip.Target).Parent as ScrollableControl;
			if (scrollableControl != null)
			{
				Point autoScrollPosition = scrollableControl.AutoScrollPosition;
				// WinForms reports AutoScrollPosition as non-positive when scrolled, so a request
				// of dY 100 with the view scrolled down 40 pixels becomes 60 in client
				// coordinates.
				dY = autoScrollPosition.Y + dY;
			}
		}
		// Only the strip matching bExpanded is moved; each is pinned to x = 0 at the adjusted y.
		if (collapsedStrip.Target != null && !bExpanded)
		{
			// The double is truncated toward zero, so a y of 60.7 places the strip at row 60.
			Point point = new Point(0, (int)dY);
			((Control)collapsedStrip.Target).Location = point;
			dY = ((Control)collapsedStrip.Target).Height + dY;
		}
		GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
		if (expandedStrip.Target != null && bExpanded)
		{
			Point expandedPoint = new Point(0, (int)dY);
			((Control)expandedStrip.Target).Location = expandedPoint;
		}
	}

	/// <summary>
	/// Both sacks write into the same EnableState buffer, and the expanded one is queried after the
	/// collapsed one.
	/// </summary>
	internal unsafe static void GetEnableStates(WinStripImp* pWinStrip, EnableState* pState)
	{
		GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
		if (collapsedStrip.Target != null)
		{
			((BaseStrip)collapsedStrip.Target).Sack().GetEnableState(pState);
		}
		GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
		if (expandedStrip.Target != null)
		{
			((BaseStrip)expandedStrip.Target).Sack().GetEnableState(pState);
		}
	}

	/// <summary>
	/// The same caller-owned state is pushed to both sacks, keeping the collapsed and expanded
	/// views consistent.
	/// </summary>
	internal unsafe static void SetEnableStates(WinStripImp* pWinStrip, EnableState* pState)
	{
		GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
		if (collapsedStrip.Target != null)
		{
			((BaseStrip)collapsedStrip.Target).Sack().SetEnableState(pState);
		}
		GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
		if (expandedStrip.Target != null)
		{
			((BaseStrip)expandedStrip.Target).Sack().SetEnableState(pState);
		}
	}

	/// <summary>
	/// Simply reapplies the receiver pointer through SetReceivers.
	/// </summary>
	internal unsafe static void UpdateReceivers(WinStripImp* pWinStrip)
	{
		SetReceivers(pWinStrip);
	}

	internal unsafe static void SetReceivers(WinStripImp* pWinStrip)
	{
		GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
		if (collapsedStrip.Target != null)
		{
			// The receiver pointer is read from the int at byte offset 20, and both strips are
			// given that same pointer.
			CommonMixerStrip* pReceiver = (CommonMixerStrip*)*(int*)((byte*)pWinStrip + 20);
			((BaseStrip)collapsedStrip.Target).SetReceiver(pReceiver);
		}
		GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
		if (expandedStrip.Target != null)
		{
			CommonMixerStrip* pExpandedReceiver = (CommonMixerStrip*)*(int*)((byte*)pWinStrip + 20);
			((BaseStrip)expandedStrip.Target).SetReceiver(pExpandedReceiver);
		}
	}

	internal unsafe static void SetUIButtonHandlers(WinStripImp* pWinStrip)
	{
		// Walks controls 6, 7, 8 and 9 (four passes) and clears each handler by passing null to
		// both strips.
		int control = 6;
		uint remaining = 4u;
		do
		{
			GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
			if (collapsedStrip.Target != null)
			{
				((BaseStrip)collapsedStrip.Target).Sack().SetUIButtonHandler(null, (EnableState.Control)control);
			}
			GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
			if (expandedStrip.Target != null)
			{
				((BaseStrip)expandedStrip.Target).Sack().SetUIButtonHandler(null, (EnableState.Control)control);
			}
			control++;
			remaining--;
		}
		while (remaining > 0);
	}

	internal unsafe static void SetButtonHandler(WinStripImp* pWinStrip, IStripCommand.ButtonType type, IButtonHandler* pHandler)
	{
		// Button type 0 maps to control 6; types 1 to 4 map to type + 5, so type 3 becomes control
		// 8. Other values do nothing.
		if (type != 0)
		{
			if ((int)type > 0 && (int)type <= 4)
			{
				EnableState.Control control = (EnableState.Control)((int)type + 5);
				// This branch checks strip presence through HasPrimaryStrip and HasExtendedStrip
				// instead of reading Target directly.
				if (HasPrimaryStrip(pWinStrip))
				{
					GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
					((BaseStrip)collapsedStrip.Target).Sack().SetUIButtonHandler(pHandler, control);
				}
				if (HasExtendedStrip(pWinStrip))
				{
					GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
					((BaseStrip)expandedStrip.Target).Sack().SetUIButtonHandler(pHandler, control);
				}
			}
		}
		else
		{
			GCHandle collapsedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 24)));
			if (collapsedStrip.Target != null)
			{
				((BaseStrip)collapsedStrip.Target).Sack().SetUIButtonHandler(pHandler, (EnableState.Control)6);
			}
			GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
			if (expandedStrip.Target != null)
			{
				((BaseStrip)expandedStrip.Target).Sack().SetUIButtonHandler(pHandler, (EnableState.Control)6);
			}
		}
	}

	internal unsafe static void ReadComboSource(WinStripImp* pWinStrip, IComboSource* pSource)
	{
		GCHandle expandedStrip = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)pWinStrip + 28)));
		object target = expandedStrip.Target;
	}

	/// <summary>
	/// Allocates a GCHandle that keeps the strip alive and stores its value in the holder's first
	/// int, where native code can keep it; it must later be released with FreeStripHandle.
	/// </summary>
	internal unsafe static StripHandleHolder* AllocStripHandle(StripHandleHolder* holder, BaseStrip strip)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(strip));
		*(int*)holder = (int)handle.ToPointer();
		return holder;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeStripHandle(StripHandleHolder* holder)
	{
		// Frees the handle and zeroes the slot; calling it twice on the same holder would rebuild
		// a handle from zero.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)holder));
		handle.Free();
		*(int*)holder = 0;
	}

	internal unsafe static BaseStrip GetStripTarget(StripHandleHolder* holder)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)holder));
		return (BaseStrip)handle.Target;
	}

	/// <summary>
	/// Same lookup as GetStripTarget: decodes the stored handle and casts its Target to BaseStrip.
	/// </summary>
	internal unsafe static BaseStrip ResolveStrip(StripHandleHolder* holder)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)holder));
		return (BaseStrip)handle.Target;
	}

	[DebuggerStepThrough]
	internal unsafe static SackHandleHolder* AllocSackHandle(SackHandleHolder* holder)
	{
		// The handle starts with a null target so the holder can exist before its ControlSack;
		// SetSackTarget fills it in later, and GetSackTarget returns null until then.
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)holder = (int)handle.ToPointer();
		return holder;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeSackHandle(SackHandleHolder* holder)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)holder));
		handle.Free();
		*(int*)holder = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static SackHandleHolder* SetSackTarget(SackHandleHolder* holder, ControlSack sack)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)holder));
		// Setting Target swaps the referenced sack in place, so the int stored in the holder stays
		// valid and needs no rewrite.
		handle.Target = sack;
		return holder;
	}

	internal unsafe static ControlSack GetSackTarget(SackHandleHolder* holder)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)holder));
		return (ControlSack)handle.Target;
	}
}
