using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CppRuntime;
using MixerFront;
using MixerFront.MixerMessaging;
using WinControls;

// The constructors and members of the C++ half's own classes.
//
// CommonFormBuilder (120 bytes) as this code lays it out: +0 vtable (the builder is called directly),
// +4 the host's IMixerUICallbacks*, +8 its FormImp*, +12 the strip-type flags (bit 0 staff, 1 group,
// 2 VST instrument, 3 VST bus, 4 master), +16 its strips, a vector<IMixerStrip*> (+20 first, +24 last,
// +28 end) of CommonMixerStrip*.
// CommonMixerStrip (64 bytes): +0 vtable, +4 its HubSwimmer, +48 the host's IMixerUICallbacks*, +52 its
// WinStripImp*, +56 its CommonFormBuilder*, +60 its MixerStripType. It is the IMixerStrip* that the
// host's notifications carry and the receiver that its WinStripImp keeps at +20.
// HubSwimmer (40 bytes): an Observer at +0 (+0 vtable, +4/+8/+12 its broadcasters) and a Broadcaster at
// +20 (+20 vtable, +24/+28/+32 first, last and end of its vector<Observer*>). An observer that the host
// implements is called through its vtable: slot 0 is bool OnMessage(Observer*, MessageType,
// Broadcaster*, MessageData*), as HandleHubMessage is for the swimmer.
internal partial class Module1
{
	/// <summary>
	/// The one keyboard hook (WH_KEYBOARD), installed while a mixer window is active.
	/// </summary>
	internal static int keyboardHook;

	/// <summary>
	/// The automatic height a window dragged to its full height keeps growing to: the screen's working
	/// area.
	/// </summary>
	internal static int workingAreaHeight = Screen.PrimaryScreen.WorkingArea.Height;

	static unsafe ActiveBackerRepository* s_pRepository;

	/// <summary>
	/// The text of a string token, read through the string manager; empty when it has none.
	/// </summary>
	internal unsafe static string GetTokenText(StringToken* token)
	{
		char* buffer = stackalloc char[1024];
		uint length = 1024u;
		if (!CopyTokenText(GetStringManager(), token, buffer, &length))
		{
			return string.Empty;
		}
		return new string(buffer, 0, (int)length);
	}

	/// <summary>
	/// The WinFormImp constructor: the window is made here; the builder writes itself in at +4.
	/// </summary>
	internal unsafe static WinFormImp* InitWinFormImp(WinFormImp* _this, IWindowHandleCourier* pHandle, [MarshalAs(UnmanagedType.U1)] bool suppressToolbar)
	{
		*(int*)_this = 0;
		InitFormImp((FormImp*)_this);
		*(int*)((byte*)_this + 4) = 0;
		InitMixerHandle((MixerHandle*)((byte*)_this + 8), new MixerWindow(pHandle, suppressToolbar));
		return _this;
	}

	/// <summary>
	/// The CommonFormBuilder constructor: keeps the host's receiver and the form, starts with the
	/// default strips, becomes the form's owner and hands itself to the window.
	/// </summary>
	internal unsafe static CommonFormBuilder* InitCommonFormBuilder(CommonFormBuilder* _this, IMixerUICallbacks* pReceiver, FormImp* form, [MarshalAs(UnmanagedType.U1)] bool suppressToolbar)
	{
		*(int*)_this = 0;
		*(int*)((byte*)_this + 4) = (int)pReceiver;
		*(int*)((byte*)_this + 8) = (int)form;
		*(int*)((byte*)_this + 12) = 17;
		for (int offset = 16; offset < 32; offset += 4)
		{
			*(int*)((byte*)_this + offset) = 0;
		}
		if (form != null)
		{
			*(int*)((byte*)form + 4) = (int)_this;
			SetBuilder((WinFormImp*)form);
		}
		return _this;
	}

	/// <summary>
	/// Sets the strip-type flags, then lays the strips out: a strip shows only while its type's flag is
	/// set.
	/// </summary>
	internal unsafe static void SetFormFlags(CommonFormBuilder* _this, int nFlags)
	{
		*(int*)((byte*)_this + 12) = nFlags;
		LayoutStrips(_this);
	}

	internal unsafe static int GetFormFlags(CommonFormBuilder* _this)
	{
		return *(int*)((byte*)_this + 12);
	}

	/// <summary>
	/// The WinStripImp constructor: handles on both views and an empty one for the spare sack, the
	/// receiver at +20 handed to both views, the open flag at +36.
	/// </summary>
	internal unsafe static WinStripImp* InitWinStripImp(WinStripImp* _this, IMixerUICallbacks* pReceiver, BaseStrip primary, BaseStrip extended, [MarshalAs(UnmanagedType.U1)] bool bCreateOpen)
	{
		for (int offset = 0; offset < 20; offset += 4)
		{
			*(int*)((byte*)_this + offset) = 0;
		}
		*(int*)((byte*)_this + 20) = (int)pReceiver;
		AllocStripHandle((StripHandleHolder*)((byte*)_this + 24), primary);
		AllocStripHandle((StripHandleHolder*)((byte*)_this + 28), extended);
		AllocSackHandle((SackHandleHolder*)((byte*)_this + 32));
		*(bool*)((byte*)_this + 36) = bCreateOpen;
		SetReceivers(_this);
		return _this;
	}

	/// <summary>
	/// The CommonDataObject constructor: no value present, empty tokens and slot vectors, then the
	/// defaults.
	/// </summary>
	internal unsafe static CommonDataObject* InitCommonDataObject(CommonDataObject* _this)
	{
		for (int offset = 0; offset < 96; offset += 4)
		{
			*(int*)((byte*)_this + offset) = 0;
		}
		InitializeDefaults(_this);
		return _this;
	}

	/// <summary>
	/// The CommonTooltipTruck constructor: its three blocks of empty tokens (136, 20 and 4 bytes, the
	/// furthest fields its setters reach) and an empty vector of formatters at +20.
	/// </summary>
	internal unsafe static CommonTooltipTruck* InitCommonTooltipTruck(CommonTooltipTruck* _this)
	{
		for (int offset = 0; offset < 68; offset += 4)
		{
			*(int*)((byte*)_this + offset) = 0;
		}
		*(int*)((byte*)_this + 8) = (int)NewZeroed(136u);
		*(int*)((byte*)_this + 40) = (int)NewZeroed(20u);
		*(int*)((byte*)_this + 56) = (int)NewZeroed(4u);
		return _this;
	}

	static unsafe void* NewZeroed(uint size)
	{
		byte* block = (byte*)@new(size);
		for (uint i = 0; i < size; i++)
		{
			block[i] = 0;
		}
		return block;
	}

	/// <summary>
	/// The HubSwimmer constructor: no broadcasters observed and no observers yet.
	/// </summary>
	internal unsafe static HubSwimmer* InitHubSwimmer(HubSwimmer* _this)
	{
		for (int offset = 0; offset < 40; offset += 4)
		{
			*(int*)((byte*)_this + offset) = 0;
		}
		return _this;
	}

	/// <summary>
	/// Broadcaster::Broadcast: every observer hears the message, in the order they were added; true
	/// when every one of them handled it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Broadcast(Broadcaster* _this, MessageType type, MessageData* pData)
	{
		bool handled = true;
		uint count = ObserverBufferSize((CppRuntime.ObserverVector*)_this);
		for (uint n = 0; n < count; n++)
		{
			Observer* observer = (Observer*)(*(int*)(*(int*)((byte*)_this + 4) + n * 4));
			handled &= ((delegate*<Observer*, MessageType, Broadcaster*, MessageData*, bool>)(*(nint*)(*(int*)observer)))(observer, type, _this, pData);
		}
		return handled;
	}

	/// <summary>
	/// Adds an observer to the broadcaster's vector, which grows by doubling.
	/// </summary>
	internal unsafe static void AddObserver(Broadcaster* _this, Observer* observer)
	{
		CppRuntime.ObserverVector* buffer = (CppRuntime.ObserverVector*)_this;
		uint count = ObserverBufferSize(buffer);
		if (count == ObserverBufferCapacity(buffer))
		{
			uint capacity = count == 0 ? 4u : count * 2;
			int* storage = (int*)@new(capacity * 4);
			memmove_s(storage, capacity * 4, (void*)(*(int*)((byte*)_this + 4)), count * 4);
			delete((void*)(*(int*)((byte*)_this + 4)));
			*(int*)((byte*)_this + 4) = (int)storage;
			*(int*)((byte*)_this + 8) = (int)(storage + count);
			*(int*)((byte*)_this + 12) = (int)(storage + capacity);
		}
		*(int*)(*(int*)((byte*)_this + 8)) = (int)observer;
		*(int*)((byte*)_this + 8) += 4;
	}

	/// <summary>
	/// The process's one ActiveBackerRepository: a Hashtable of backers by strip Name.
	/// </summary>
	internal unsafe static ActiveBackerRepository* GetActiveBackerRepository()
	{
		if (s_pRepository == null)
		{
			HandleBox* box = (HandleBox*)@new(4u);
			AllocHandleBox(box);
			SetHandleBoxTarget(box, new Hashtable());
			s_pRepository = (ActiveBackerRepository*)box;
		}
		return s_pRepository;
	}

	// The builder's members that the host calls, each handing on to its form's.

	static unsafe WinFormImp* Form(CommonFormBuilder* _this)
	{
		return (WinFormImp*)(*(int*)((byte*)_this + 8));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ShowMixer(CommonFormBuilder* _this)
	{
		return ShowMixer(Form(_this));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HideMixer(CommonFormBuilder* _this)
	{
		return HideMixer(Form(_this));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsVisible(CommonFormBuilder* _this)
	{
		return IsVisible(Form(_this));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetBounds(CommonFormBuilder* _this, int* nLeft, int* nTop, int* nRight, int* nBottom)
	{
		return GetBounds(Form(_this), nLeft, nTop, nRight, nBottom);
	}

	internal unsafe static void SetAlpha(CommonFormBuilder* _this, int nAlpha)
	{
		SetAlpha(Form(_this), nAlpha);
	}

	internal unsafe static void InvalidateWindow(CommonFormBuilder* _this)
	{
		InvalidateWindow(Form(_this));
	}

	internal unsafe static void SuspendAllLayout(CommonFormBuilder* _this)
	{
		SuspendAllLayout(Form(_this));
	}

	internal unsafe static void ResumeAllLayout(CommonFormBuilder* _this)
	{
		ResumeAllLayout(Form(_this));
	}

	internal unsafe static void SetButtonStates(CommonFormBuilder* _this)
	{
		SetButtonStates(Form(_this));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ApplyStripsSetting(CommonFormBuilder* _this, string str)
	{
		return ApplyStripsSetting(Form(_this), str);
	}

	internal unsafe static void ApplyDefaultStrips(CommonFormBuilder* _this)
	{
		ApplyDefaultStrips(Form(_this));
	}

	internal unsafe static string GetStripsSetting(CommonFormBuilder* _this)
	{
		return GetStripsSetting(Form(_this));
	}

	internal unsafe static string GetLocationSetting(CommonFormBuilder* _this)
	{
		return GetLocationSetting(Form(_this));
	}

	internal unsafe static void AddCpuSample(CommonFormBuilder* _this, double dSample)
	{
		AddCpuSample(Form(_this), dSample);
	}

	internal unsafe static void SetToolbarTooltips(CommonFormBuilder* _this, ITooltipTruck* pTips)
	{
		SetToolbarTooltips(Form(_this), pTips);
	}

	internal unsafe static void SetFormStrings(CommonFormBuilder* _this, ITooltipTruck* pTips)
	{
		SetFormStrings(Form(_this), pTips);
	}

	/// <summary>
	/// The counterpart of ApplyStripsSetting for GetLocationSetting: the bounds it wrote, without
	/// "location = ", become the window's startup position. "default" and text that does not parse
	/// change nothing and return false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ApplyLocationSetting(CommonFormBuilder* _this, string str)
	{
		MixerWindow window = GetMixer((MixerHandle*)((byte*)Form(_this) + 8));
		if (str == "default" || window == null)
		{
			return false;
		}
		try
		{
			window.SetStartupPosition((Rectangle)TypeDescriptor.GetConverter(typeof(Rectangle)).ConvertFromInvariantString(str));
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	// The builder's strips: created, laid out, opened and closed, removed.

	static unsafe StdVectorBase* Strips(CommonFormBuilder* _this)
	{
		return (StdVectorBase*)((byte*)_this + 16);
	}

	static unsafe CommonMixerStrip* StripAt(StdVectorBase* strips, uint n)
	{
		return (CommonMixerStrip*)(*(int*)GetVectorElementPtr(strips, n));
	}

	static unsafe MixerStripType.MixerStripType TypeOf(CommonMixerStrip* strip)
	{
		return *(MixerStripType.MixerStripType*)((byte*)strip + 60);
	}

	/// <summary>
	/// The CommonMixerStrip constructor: its swimmer, the host's callbacks from the builder, the builder
	/// and its type; CreateStrip gives it its WinStripImp.
	/// </summary>
	internal unsafe static CommonMixerStrip* InitCommonMixerStrip(CommonMixerStrip* _this, CommonFormBuilder* builder, MixerStripType.MixerStripType type)
	{
		*(int*)_this = 0;
		InitHubSwimmer((HubSwimmer*)((byte*)_this + 4));
		SetUICallbacks(_this, (IMixerUICallbacks*)(*(int*)((byte*)builder + 4)));
		*(int*)((byte*)_this + 52) = 0;
		*(int*)((byte*)_this + 56) = (int)builder;
		*(MixerStripType.MixerStripType*)((byte*)_this + 60) = type;
		return _this;
	}

	internal unsafe static WinStripImp* GetStripImp(CommonMixerStrip* strip)
	{
		return (WinStripImp*)(*(int*)((byte*)strip + 52));
	}

	/// <summary>
	/// The host creates a strip: a CommonMixerStrip that the views report to, its views on the form,
	/// open or closed, at the end of the builder's strips, then the layout. The strip is the
	/// IMixerStrip* of the host's notifications and addresses it later.
	/// </summary>
	internal unsafe static CommonMixerStrip* CreateStrip(CommonFormBuilder* _this, MixerStripType.MixerStripType type, [MarshalAs(UnmanagedType.U1)] bool bCreateOpen)
	{
		CommonMixerStrip* strip = InitCommonMixerStrip((CommonMixerStrip*)@new(64u), _this, type);
		WinStripImp* imp = (WinStripImp*)CreateStrip(Form(_this), type, (IMixerUICallbacks*)strip, bCreateOpen);
		*(int*)((byte*)strip + 52) = (int)imp;
		SetDiscExpanded(imp, bCreateOpen);
		int* element = (int*)@new(4u);
		*element = (int)strip;
		VectorConstIterator where;
		VectorIterator first;
		VectorIterator last;
		*(int*)&where = ((int*)Strips(_this))[2];
		*(int*)&first = (int)element;
		*(int*)&last = (int)(element + 1);
		InsertRange(Strips(_this), where, first, last);
		delete(element);
		LayoutStrips(_this);
		return strip;
	}

	/// <summary>
	/// The host removes a strip: its views leave the window and are disposed, its handles and memory
	/// are freed, and the strips below it close up.
	/// </summary>
	internal unsafe static void RemoveStrip(CommonFormBuilder* _this, CommonMixerStrip* pStrip)
	{
		StdVectorBase* strips = Strips(_this);
		for (uint n = 0; n < GetVectorSize(strips); n++)
		{
			if (StripAt(strips, n) == pStrip)
			{
				WinStripImp* imp = GetStripImp(pStrip);
				RemoveStrips(imp, GetMixer((MixerHandle*)((byte*)Form(_this) + 8)));
				GetStripTarget((StripHandleHolder*)((byte*)imp + 24))?.Dispose();
				GetStripTarget((StripHandleHolder*)((byte*)imp + 28))?.Dispose();
				FreeStripHandle((StripHandleHolder*)((byte*)imp + 24));
				FreeStripHandle((StripHandleHolder*)((byte*)imp + 28));
				FreeSackHandle((SackHandleHolder*)((byte*)imp + 32));
				delete(imp);
				delete(pStrip);
				IMixerStrip** slot = GetVectorElementPtr(strips, n);
				((int*)strips)[2] = (int)MoveElementsBackward(strips, GetVectorElementPtr(strips, n + 1), GetVectorElementPtr(strips, GetVectorSize(strips)), slot);
				LayoutStrips(_this);
				return;
			}
		}
	}

	/// <summary>
	/// The strip-type flag a strip follows: group, VST instrument (with the JalvoRa one), VST bus and
	/// master have their own; click, smart knobs and spacer are staff strips' kinds and follow staff.
	/// </summary>
	static int StripTypeFlag(MixerStripType.MixerStripType type)
	{
		switch (type)
		{
			case MixerStripType.MixerStripType.MST_Group:
				return 2;
			case MixerStripType.MixerStripType.MST_VSTInstrument:
			case MixerStripType.MixerStripType.MST_JalvoRaVSTInstrument:
				return 4;
			case MixerStripType.MixerStripType.MST_VSTBus:
				return 8;
			case MixerStripType.MixerStripType.MST_MainOut:
				return 16;
			default:
				return 1;
		}
	}

	/// <summary>
	/// Each strip whose type's flag is set shows its open or closed view below the one before; the
	/// others are hidden; the window's strip space then fits them. A strip with no open view shows its
	/// closed one.
	/// </summary>
	internal unsafe static void LayoutStrips(CommonFormBuilder* _this)
	{
		StdVectorBase* strips = Strips(_this);
		double dY = 0.0;
		for (uint n = 0; n < GetVectorSize(strips); n++)
		{
			CommonMixerStrip* strip = StripAt(strips, n);
			WinStripImp* imp = GetStripImp(strip);
			bool bExpanded = *((byte*)imp + 36) != 0 && HasExtendedStrip(imp);
			if ((GetFormFlags(_this) & StripTypeFlag(TypeOf(strip))) != 0)
			{
				ShowStripsForExpansion(imp, bExpanded);
				PositionStrip(imp, dY, bExpanded);
				dY += GetStripHeight(imp, bExpanded);
			}
			else
			{
				HideStrips(imp);
			}
		}
		SetStripSpaceHeight(Form(_this), dY);
	}

	/// <summary>
	/// Opens or closes strips, then lays out: ExpandAllTracks every strip, ExpandDemarcTracksByCategory
	/// every strip of pStrip's type, any other operation pStrip alone. The view a strip now shows takes
	/// the values, states and texts of the one it showed. The disclosure button and the host (with
	/// TrackExpand) come here.
	/// </summary>
	internal unsafe static void ExpandStrips(CommonFormBuilder* _this, CommonMixerStrip* pStrip, MixerStripExpansionOperation operation, [MarshalAs(UnmanagedType.U1)] bool bExpanded)
	{
		StdVectorBase* strips = Strips(_this);
		for (uint n = 0; n < GetVectorSize(strips); n++)
		{
			CommonMixerStrip* strip = StripAt(strips, n);
			if (strip == pStrip || operation == MixerStripExpansionOperation.ExpandAllTracks || (operation == MixerStripExpansionOperation.ExpandDemarcTracksByCategory && TypeOf(strip) == TypeOf(pStrip)))
			{
				WinStripImp* imp = GetStripImp(strip);
				ControlSack shown = GetControlSack(imp);
				SetDiscExpanded(imp, bExpanded);
				if (GetControlSack(imp) != shown)
				{
					shown.CopyValuesTo(GetControlSack(imp));
				}
			}
		}
		LayoutStrips(_this);
	}

	/// <summary>
	/// The strip takes the host's data object: each value present in it goes to both of its views
	/// (volume, pan, trim, level, solo and mute states, the name, the slot values to the user controls
	/// and the slot strings to the user texts); the others change nothing. The views have no place for
	/// the title, description and tooltip.
	/// </summary>
	internal unsafe static void SetStripData(CommonMixerStrip* _this, IStripData* pData)
	{
		WinStripImp* imp = GetStripImp(_this);
		for (int offset = 24; offset <= 28; offset += 4)
		{
			BaseStrip view = GetStripTarget((StripHandleHolder*)((byte*)imp + offset));
			if (view != null)
			{
				ApplyStripData(view.Sack(), (CommonDataObject*)pData);
			}
		}
	}

	static unsafe void ApplyStripData(ControlSack sack, CommonDataObject* data)
	{
		double value;
		if (TryGetVolume(data, &value))
		{
			sack.Volume = value;
		}
		if (TryGetPan(data, &value))
		{
			sack.Pan = value;
		}
		if (TryGetTrim(data, &value))
		{
			sack.Trim = value;
		}
		if (TryGetLevel(data, &value))
		{
			sack.MeterLevel = value;
		}
		SoloState.SoloState solo;
		if (TryGetSoloState(data, &solo))
		{
			sack.SetSoloState(solo);
		}
		MuteState.MuteState mute;
		if (TryGetMuteState(data, &mute))
		{
			sack.SetMuteState(mute);
		}
		char* buffer = stackalloc char[1024];
		uint length = 1024u;
		if (TryGetName(data, buffer, &length))
		{
			sack.Name = new string(buffer, 0, (int)length);
		}
		for (int n = 0; n < 8; n++)
		{
			if (TryGetSlotValue(data, n, &value))
			{
				sack.SetUserContinuousValue(n, value);
			}
			length = 1024u;
			if (TryGetSlotString(data, n, buffer, &length))
			{
				sack.SetUserText(n, new string(buffer, 0, (int)length));
			}
		}
	}

	/// <summary>
	/// CommonTooltipTruck's member that sets the value formatter of a control slot (the slots of the
	/// truck's texts, a strip's ControlSack slots): its vector of ITooltipFormatter* at +20 grows with
	/// empty slots to reach it. SetStripTooltips hands each value control its slot's formatter.
	/// </summary>
	internal unsafe static void SetSlotFormatter(CommonTooltipTruck* _this, int nSlot, ITooltipFormatter* pFormatter)
	{
		CppRuntime.HandleTable* formatters = (CppRuntime.HandleTable*)((byte*)_this + 20);
		if (HandleTableSize(formatters) <= (uint)nSlot)
		{
			ResizeHandleTable(formatters, (uint)nSlot + 1u);
		}
		*(int*)GetFormatterAt(formatters, (uint)nSlot) = (int)pFormatter;
	}
}
