/*
 * Connects native structures to managed WinForms mixer objects by reading and writing 32-bit
 * fields at fixed byte offsets, and stores managed references as GCHandle values packed into ints.
 * Form callbacks find the strip builder at offset 4 and the MixerWindow handle at offset 8 of a
 * WinFormImp, then forward settings, CPU samples and strip creation to that window. A second group
 * runs an ordered map from uint keys to string handles as a tree with a head node, plus a uint
 * vector. Each copy of a string handle allocates its own GCHandle, and each destroy path frees it
 * and zeroes the slot. Strip accessors send volume, pan, trim and meter values to whichever
 * ControlSack the strip exposes at that moment.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MixerFront;
using WinControls;

internal partial class Module1 {

	#region WinStrip_Interop
	/// <summary>
	/// Reads the window's GCHandle from offset 8 of the form and forwards the sample only while the
	/// handle still points at a window.
	/// </summary>
	internal static unsafe void AddCpuSample(WinFormImp* form, double dSample) {
		GCHandle window = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)form + 8)));
		if (window.Target != null) {
			((MixerWindow)window.Target).AddCPUSample(dSample);
		}
	}

	/// <summary>
	/// Returns true whenever the text parses as an integer, even if the builder pointer at offset 4
	/// is null and nothing is applied; "default" and unparsable text return false. For example, "5"
	/// sets the flags to 5 and then refreshes the button states when HasWindow reports a window.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ApplyStripsSetting(WinFormImp* form, string str) {
		int strips;
		if (str != "default" && int.TryParse(str, out strips)) {
			CommonFormBuilder* builder = (CommonFormBuilder*)(*(int*)((byte*)form + 4));
			if (builder != null) {
				SetFormFlags(builder, strips);
				// Button states are refreshed after the flags change, so they reflect the new
				// value.
				if (HasWindow(form)) {
					GCHandle window = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)form + 8)));
					((MixerWindow)window.Target).SetButtonStates();
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Has an empty body, so installing it as a hook has no effect.
	/// </summary>
	internal static unsafe void EmptyFormHook(WinFormImp* form) {
	}

	/// <summary>
	/// Writes the fixed flag value 17 through SetFormFlags, the same path ApplyStripsSetting uses
	/// for parsed text. With a null builder, neither the flags nor the buttons are touched.
	/// </summary>
	internal static unsafe void ApplyDefaultStrips(WinFormImp* form) {
		CommonFormBuilder* builder = (CommonFormBuilder*)(*(int*)((byte*)form + 4));
		if (builder != null) {
			SetFormFlags(builder, 17);
			GCHandle window = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)form + 8)));
			if (window.Target != null) {
				((MixerWindow)window.Target).SetButtonStates();
			}
		}
	}

	/// <summary>
	/// Without a builder, the text stays "strips = default"; otherwise the current flags are
	/// written in decimal, so flags of 5 give "strips = 5".
	/// </summary>
	internal static unsafe string GetStripsSetting(WinFormImp* form) {
		string setting = "strips = default";
		CommonFormBuilder* builder = (CommonFormBuilder*)(*(int*)((byte*)form + 4));
		if (builder != null) {
			int strips = GetFormFlags(builder);
			setting = string.Format("strips = {0:D}", strips);
		}
		return setting;
	}

	/// <summary>
	/// Uses DesktopBounds and the invariant-culture converter so the text does not depend on the
	/// user's locale; a form at 10,20 sized 300 by 400 yields "location = 10, 20, 300, 400".
	/// </summary>
	internal static unsafe string GetLocationSetting(WinFormImp* form) {
		string setting = "location = default";
		GCHandle window = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)form + 8)));
		if (window.Target != null) {
			Rectangle bounds = ((Form)window.Target).DesktopBounds;
			setting = "location = " + TypeDescriptor.GetConverter(bounds).ConvertToInvariantString(bounds);
		}
		return setting;
	}

	/// <summary>
	/// Invalidate follows the height change so the form repaints with the new spacing.
	/// </summary>
	internal static unsafe void SetStripSpaceHeight(WinFormImp* form, double dY) {
		GCHandle window = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)form + 8)));
		if (window.Target != null) {
			((MixerWindow)window.Target).SetStripSpaceHeight(dY);
			((Control)window.Target).Invalidate();
		}
	}

	/// <summary>
	/// Only the window handle is checked; the builder pointer is passed on even when it is null.
	/// </summary>
	internal static unsafe void SetBuilder(WinFormImp* form) {
		GCHandle window = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)form + 8)));
		if (window.Target != null) {
			CommonFormBuilder* builder = (CommonFormBuilder*)(*(int*)((byte*)form + 4));
			((MixerWindow)window.Target).SetBuilder(builder);
		}
	}

	/// <summary>
	/// Each strip type gets a primary view and, for most types, an extended view. Group, the six
	/// SmartKnob types and Spacer get only a primary view, and unlisted types get neither. Both
	/// views are initialised before being wrapped.
	/// </summary>
	internal static unsafe StripImp* CreateStrip(WinFormImp* form, MixerStripType.MixerStripType type, IMixerUICallbacks* pReceiver, [MarshalAs(UnmanagedType.U1)] bool bCreateOpen) {
		BaseStrip pStrip1 = null;
		BaseStrip pStrip2 = null;

		switch (type) {
			case MixerStripType.MixerStripType.MST_Staff:
				pStrip1 = new StaffStrip();
				pStrip2 = new StaffStrip_Extended();
				break;
			case MixerStripType.MixerStripType.MST_Click:
				pStrip1 = new ClickStrip();
				pStrip2 = new ClickStrip_Extended();
				break;
			case MixerStripType.MixerStripType.MST_Group:
				pStrip1 = new WinControls.GroupStrip();
				break;
			case MixerStripType.MixerStripType.MST_VSTInstrument:
				pStrip1 = new VSTInstrumentStrip();
				pStrip2 = new VSTInstrumentStrip_Extended();
				break;
			case MixerStripType.MixerStripType.MST_JalvoRaVSTInstrument:
				pStrip1 = new JalvoRaVSTInstrumentStrip();
				pStrip2 = new JalvoRaVSTInstrumentStrip_Extended();
				break;
			case MixerStripType.MixerStripType.MST_VSTBus:
				pStrip1 = new VSTBusStrip();
				pStrip2 = new VSTBusStrip_Extended();
				break;
			case MixerStripType.MixerStripType.MST_MainOut:
				pStrip1 = new MasterStrip();
				pStrip2 = new MasterStrip_Extended();
				break;
			case MixerStripType.MixerStripType.MST_SmartKnob1:
			case MixerStripType.MixerStripType.MST_SmartKnob2:
			case MixerStripType.MixerStripType.MST_SmartKnob3:
			case MixerStripType.MixerStripType.MST_SmartKnob4:
			case MixerStripType.MixerStripType.MST_SmartKnob5:
			case MixerStripType.MixerStripType.MST_SmartKnob6:
				// SmartKnob strips receive the enum's numeric value minus 6 as their constructor
				// argument.
				pStrip1 = new SmartKnobStrip((int)type - 6);
				break;
			case MixerStripType.MixerStripType.MST_Spacer:
				pStrip1 = new SpacerStrip();
				break;
			default:
				break;
		}

		if (pStrip1 != null) pStrip1.Initialise();
		if (pStrip2 != null) pStrip2.Initialise();

		// Allocates 40 bytes of native strip storage; the accessors below read its fields at
		// offsets 24 to 36.
		WinStripImp* memory = (WinStripImp*)@new(40u);
		WinStripImp* pStrip;
		bool doneNew = false;
		// If InitWinStripImp throws, doneNew stays false and the finally block returns the raw
		// memory. On success, that memory belongs to the returned strip.
		try {
			if (memory != null) {
				pStrip = InitWinStripImp(memory, pReceiver, pStrip1, pStrip2, bCreateOpen);
			} else {
				pStrip = null;
			}
			doneNew = true;
		} finally {
			if (doneNew == false) {
				delete(memory);
			}
		}
		// The new strip's views are added to the form's window before the pointer is returned.
		GCHandle window = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)form + 8)));
		AttachStrips(pStrip, (MixerWindow)window.Target);
		return (StripImp*)pStrip;
	}

	/// <summary>
	/// Allocates a new GCHandle for the window and stores its int value in the handle's first
	/// field; each handle made this way is released once, through FreeMixerHandle.
	/// </summary>
	internal static unsafe MixerHandle* InitMixerHandle(MixerHandle* handle, MixerWindow window) {
		*(int*)handle = (int)GCHandle.ToIntPtr(GCHandle.Alloc(window));
		return handle;
	}

	/// <summary>
	/// Copying allocates a second GCHandle to the same window instead of sharing the source's
	/// handle, so the copy and the source are freed independently.
	/// </summary>
	internal static unsafe MixerHandle* InitMixerHandle(MixerHandle* handle, MixerHandle* source) {
		GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)source));
		*(int*)handle = (int)GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
		return handle;
	}

	/// <summary>
	/// Zeroing after Free leaves the slot marked as released.
	/// </summary>
	internal static unsafe void FreeMixerHandle(MixerHandle* handle) {
		GCHandle.FromIntPtr(new IntPtr(*(int*)handle)).Free();
		*(int*)handle = 0;
	}

	/// <summary>
	/// Retargets the existing GCHandle in place, so nothing is allocated and the stored int does
	/// not change.
	/// </summary>
	internal static unsafe MixerHandle* SetMixerHandle(MixerHandle* handle, MixerWindow window) {
		GCHandle target = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
		target.Target = window;
		return handle;
	}

	internal static unsafe MixerWindow GetMixer(MixerHandle* handle) {
		GCHandle target = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
		return (MixerWindow)target.Target;
	}

	/// <summary>
	/// Performs the same lookup as GetMixer.
	/// </summary>
	internal static unsafe MixerWindow DerefMixer(MixerHandle* handle) {
		GCHandle target = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
		return (MixerWindow)target.Target;
	}

	/// <summary>
	/// Returns null for every manager.
	/// </summary>
	internal static unsafe WinStringManagerImp* GetWinStringManager(StringManagerImp* manager) {
		return null;
	}

	internal static unsafe MacStringManagerImp* GetMacStringManager(StringManagerImp* manager) {
		return null;
	}

	/// <summary>
	/// Returns its argument unchanged.
	/// </summary>
	internal static unsafe WinStringManagerImp* AsWinStringManager(WinStringManagerImp* manager) {
		return manager;
	}

	/// <summary>
	/// Treats the holder as the map itself and clears it through TidyMap.
	/// </summary>
	internal static unsafe void DestroyMap(CppRuntime.StringMapHolder* map) {
		TidyMap((CppRuntime.StringMap*)map);
	}
	#endregion

	#region std_Interop
	/// <summary>
	/// Zeroes the fields at offsets 4, 8 and 12, which AllocateVector fills with the buffer start,
	/// the end of the used elements and the end of the capacity.
	/// </summary>
	internal static unsafe CppRuntime.UIntVector* ConstructVector(CppRuntime.UIntVector* vector) {
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		*(int*)((byte*)vector + 12) = 0;
		return vector;
	}

	/// <summary>
	/// Frees the buffer only when the start pointer is set, then zeroes all three fields, so a
	/// repeated call finds a zero start and frees nothing.
	/// </summary>
	internal static unsafe void DestroyVector(CppRuntime.UIntVector* vector) {
		uint first = (uint)(*(int*)((byte*)vector + 4));
		if (first != 0u) {
			delete((void*)first);
		}
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		*(int*)((byte*)vector + 12) = 0;
	}

	internal static unsafe void DestroyMap(CppRuntime.StringMap* map) {
		TidyMap(map);
	}

	/// <summary>
	/// The end iterator is the map's head node, stored at offset 4; it holds no element and is only
	/// compared against.
	/// </summary>
	internal static unsafe CppRuntime.StringMap.iterator* MapEnd(CppRuntime.StringMap* map, CppRuntime.StringMap.iterator* result) {
		*(int*)result = *(int*)((byte*)map + 4);
		return result;
	}

	/// <summary>
	/// String handles follow the same ownership scheme as mixer handles: Init allocates a GCHandle,
	/// Free releases it, and Set only retargets it.
	/// </summary>
	internal static unsafe NativeContext* InitStringHandle(NativeContext* handle, string value) {
		*(int*)handle = (int)GCHandle.ToIntPtr(GCHandle.Alloc(value));
		return handle;
	}

	internal static unsafe void FreeStringHandle(NativeContext* handle) {
		GCHandle.FromIntPtr(new IntPtr(*(int*)handle)).Free();
		*(int*)handle = 0;
	}

	internal static unsafe NativeContext* SetStringHandle(NativeContext* handle, string value) {
		GCHandle target = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
		target.Target = value;
		return handle;
	}

	/// <summary>
	/// Copies the source's string into this handle's own GCHandle instead of allocating one, so
	/// both handles stay separate but point at the same string.
	/// </summary>
	internal static unsafe NativeContext* SetStringHandle(NativeContext* handle, NativeContext* source) {
		GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)source));
		string value = (string)sourceHandle.Target;
		GCHandle target = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
		target.Target = value;
		return handle;
	}

	internal static unsafe string GetStringHandle(NativeContext* handle) {
		GCHandle target = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
		return (string)target.Target;
	}

	/// <summary>
	/// An element sits 12 bytes into its tree node, after the left, parent and right pointers; the
	/// pair's uint key comes first and its string handle follows at pair offset 4.
	/// </summary>
	internal static unsafe CppRuntime.StringMapPair* IteratorArrow(CppRuntime.StringMap.iterator* iterator) {
		return (CppRuntime.StringMapPair*)(*(int*)iterator + 12);
	}

	/// <summary>
	/// Compares node addresses, so two iterators are equal only when they refer to the same node,
	/// the head node included.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorsEqual(CppRuntime.StringMap.const_iterator* iterator, CppRuntime.StringMap.const_iterator* _Right) {
		return *(int*)iterator == *(int*)_Right;
	}

	internal static unsafe void DestroyAllocator(CppRuntime.UIntVectorVal* allocator) {
	}

	/// <summary>
	/// Frees only the value's GCHandle, because the key needs no cleanup.
	/// </summary>
	internal static unsafe void DestroyPair(CppRuntime.StringMapPair* pair) {
		NativeContext* handle = (NativeContext*)((byte*)pair + 4);
		GCHandle.FromIntPtr(new IntPtr(*(int*)handle)).Free();
		*(int*)handle = 0;
	}

	internal static unsafe void DestroyAllocator(CppRuntime.StringTreeVal* allocator) {
	}

	internal static unsafe void DestroyAllocator(CppRuntime.StringTreePtr* allocator) {
	}

	internal static unsafe void DestroyAllocator(CppRuntime.StringTree* allocator) {
	}

	internal static unsafe void DestroyAllocator(CppRuntime.StringTreeNod* allocator) {
	}

	/// <summary>
	/// Resets the vector before checking the size, so a request for zero elements leaves it empty
	/// and returns false. Capacities above 1073741823 go to ThrowUIntLengthError, because at four
	/// bytes per element their byte size would not fit in 32 bits; 1073741823 times 4 is
	/// 4294967292, the largest size that fits.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocateVector(CppRuntime.UIntVector* vector, uint _Capacity) {
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		*(int*)((byte*)vector + 12) = 0;
		if (_Capacity == 0u) {
			return false;
		}
		if (1073741823u < _Capacity) {
			ThrowUIntLengthError();
		}
		// The start and used-end fields both point at the new buffer, so it begins empty; the
		// capacity end is the start plus 4 bytes per element, so 10 elements at address 1000 put
		// it at 1040.
		uint* first = AllocateUInts((CppRuntime.UIntAllocator*)vector, _Capacity);
		*(int*)((byte*)vector + 4) = (int)first;
		*(int*)((byte*)vector + 8) = (int)first;
		*(int*)((byte*)vector + 12) = (int)_Capacity * 4 + (int)first;
		return true;
	}

	/// <summary>
	/// Performs the same cleanup as DestroyVector.
	/// </summary>
	internal static unsafe void TidyVector(CppRuntime.UIntVector* vector) {
		uint first = (uint)(*(int*)((byte*)vector + 4));
		if (first != 0u) {
			delete((void*)first);
		}
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		*(int*)((byte*)vector + 12) = 0;
	}

	/// <summary>
	/// The allocator and comparer constructors and destructors here hold no state, so they return
	/// or ignore their argument.
	/// </summary>
	internal static unsafe CppRuntime.UIntVectorVal* Construct(CppRuntime.UIntVectorVal* self, CppRuntime.UIntAllocator* _Al) {
		return self;
	}

	internal static unsafe void DestroyAllocator(CppRuntime.UIntAllocatorRebind* allocator) {
	}

	internal static unsafe CppRuntime.UIntAllocator* Construct(CppRuntime.UIntAllocator* self) {
		return self;
	}

	/// <summary>
	/// The node layout used throughout is: left child at 0, parent at 4, right child at 8, key at
	/// 12, value handle at 16, colour byte at 20 and a marker byte at 21. A nonzero marker byte
	/// marks the node that ends a branch, which EraseSubtree tests.
	/// </summary>
	internal static unsafe sbyte* NodeColor(CppRuntime.StringTree._Node* _Pnode) {
		return (sbyte*)((byte*)_Pnode + 20);
	}

	internal static unsafe sbyte* NodeIsNil(CppRuntime.StringTree._Node* _Pnode) {
		return (sbyte*)((byte*)_Pnode + 21);
	}

	internal static unsafe uint* NodeKey(CppRuntime.StringTree._Node* _Pnode) {
		return (uint*)((byte*)_Pnode + 12);
	}

	internal static unsafe CppRuntime.StringTree._Node** NodeLeft(CppRuntime.StringTree._Node* _Pnode) {
		return (CppRuntime.StringTree._Node**)_Pnode;
	}

	internal static unsafe CppRuntime.StringTree._Node** NodeParent(CppRuntime.StringTree._Node* _Pnode) {
		return (CppRuntime.StringTree._Node**)((byte*)_Pnode + 4);
	}

	internal static unsafe CppRuntime.StringTree._Node** NodeRight(CppRuntime.StringTree._Node* _Pnode) {
		return (CppRuntime.StringTree._Node**)((byte*)_Pnode + 8);
	}

	/// <summary>
	/// Stores the node that MapLowerBoundNode returns for the key into the iterator.
	/// </summary>
	internal static unsafe CppRuntime.StringMap.iterator* MapLowerBound(CppRuntime.StringMap* map, CppRuntime.StringMap.iterator* result, uint* _Keyval) {
		*(int*)result = (int)MapLowerBoundNode(map, _Keyval);
		return result;
	}

	/// <summary>
	/// The head node at offset 4 anchors the tree: its left, parent and right fields give the
	/// leftmost node, the root and the rightmost node.
	/// </summary>
	internal static unsafe CppRuntime.StringTree._Node** MapLeftmost(CppRuntime.StringMap* map) {
		return (CppRuntime.StringTree._Node**)*(int*)((byte*)map + 4);
	}

	internal static unsafe CppRuntime.StringTree._Node** MapRightmost(CppRuntime.StringMap* map) {
		return (CppRuntime.StringTree._Node**)(*(int*)((byte*)map + 4) + 8);
	}

	internal static unsafe CppRuntime.StringTree._Node** MapRoot(CppRuntime.StringMap* map) {
		return (CppRuntime.StringTree._Node**)(*(int*)((byte*)map + 4) + 4);
	}

	internal static unsafe void DestroyAllocator(CppRuntime.StringTreeAllocator* allocator) {
	}

	internal static unsafe CppRuntime.StringPairAllocator* Construct(CppRuntime.StringPairAllocator* self) {
		return self;
	}

	/// <summary>
	/// Keys are ordered by plain unsigned comparison.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool KeyLess(CppRuntime.StringMapCompare* comparer, uint* _Left, uint* _Right) {
		return *_Left < *_Right;
	}

	/// <summary>
	/// The count is ignored; each call frees exactly one node.
	/// </summary>
	internal static unsafe void DeallocateNode(CppRuntime.StringNodeAllocator* allocator, CppRuntime.StringTree._Node* _Ptr, uint count) {
		delete(_Ptr);
	}

	/// <summary>
	/// Releases the string handle but leaves the node memory in place, which DeallocateNode frees
	/// separately.
	/// </summary>
	internal static unsafe void DestroyNodeValue(CppRuntime.StringNodeAllocator* allocator, CppRuntime.StringTree._Node* _Ptr) {
		CppRuntime.StringMapPair* pair = (CppRuntime.StringMapPair*)((byte*)_Ptr + 12);
		NativeContext* handle = (NativeContext*)((byte*)pair + 4);
		GCHandle.FromIntPtr(new IntPtr(*(int*)handle)).Free();
		*(int*)handle = 0;
	}

	/// <summary>
	/// Starts with a handle whose target is null, so GetStringHandle returns null until a string is
	/// set.
	/// </summary>
	internal static unsafe NativeContext* InitStringHandle(NativeContext* handle) {
		*(int*)handle = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return handle;
	}
	#endregion

	#region std_Interop
	/// <summary>
	/// An iterator is just a node pointer stored in its first field.
	/// </summary>
	internal static unsafe CppRuntime.StringMap.iterator* InitIterator(CppRuntime.StringMap.iterator* iterator, CppRuntime.StringTree._Node* _Pnode) {
		*(int*)iterator = (int)_Pnode;
		return iterator;
	}

	internal static unsafe CppRuntime.StringMapPair* IteratorDeref(CppRuntime.StringMap.iterator* iterator) {
		return (CppRuntime.StringMapPair*)(*(int*)iterator + 12);
	}

	/// <summary>
	/// Advances through MapIteratorIncrement and returns the same iterator.
	/// </summary>
	internal static unsafe CppRuntime.StringMap.const_iterator* IncrementIterator(CppRuntime.StringMap.const_iterator* iterator) {
		MapIteratorIncrement(iterator);
		return iterator;
	}

	internal static unsafe CppRuntime.StringTree._Node* IteratorNode(CppRuntime.StringMap.const_iterator* iterator) {
		return (CppRuntime.StringTree._Node*)*(int*)iterator;
	}

	/// <summary>
	/// Copies the key and allocates a new handle to the source string, so the pair owns its own
	/// handle.
	/// </summary>
	internal static unsafe CppRuntime.StringMapPair* InitPair(CppRuntime.StringMapPair* pair, uint* _Val1, NativeContext* _Val2) {
		*(int*)pair = *(int*)_Val1;
		GCHandle source = GCHandle.FromIntPtr(new IntPtr(*(int*)_Val2));
		*(int*)((byte*)pair + 4) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(source.Target));
		return pair;
	}

	internal static unsafe CppRuntime.UIntAllocatorRebind* Construct(CppRuntime.UIntAllocatorRebind* self, CppRuntime.UIntAllocator* other) {
		return self;
	}

	internal static unsafe CppRuntime.StringMapPair* NodeValue(CppRuntime.StringTree._Node* _Pnode) {
		return (CppRuntime.StringMapPair*)((byte*)_Pnode + 12);
	}

	/// <summary>
	/// The element count is the map's field at offset 8.
	/// </summary>
	internal static unsafe uint MapSize(CppRuntime.StringMap* map) {
		return (uint)(*(int*)((byte*)map + 8));
	}

	internal static unsafe CppRuntime.StringTreeVal* Construct(CppRuntime.StringTreeVal* self, CppRuntime.StringMapCompare* _Parg, CppRuntime.StringPairAllocator* _Al) {
		return self;
	}

	internal static unsafe uint* PairKey(CppRuntime.StringMapPair* _Val) {
		return (uint*)_Val;
	}

	internal static unsafe CppRuntime.StringPairAllocator* Construct(CppRuntime.StringPairAllocator* self, CppRuntime.StringPairAllocator* other) {
		return self;
	}

	internal static unsafe void DestroySlot(CppRuntime.StringNodePointerAllocator* allocator, CppRuntime.StringTree._Node** _Ptr) {
	}

	/// <summary>
	/// Allocates a separate GCHandle to the source's string, as the mixer-handle copy does.
	/// </summary>
	internal static unsafe NativeContext* InitStringHandle(NativeContext* handle, NativeContext* source) {
		GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)source));
		*(int*)handle = (int)GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
		return handle;
	}

	/// <summary>
	/// A default iterator holds a null node pointer.
	/// </summary>
	internal static unsafe CppRuntime.StringMap.const_iterator* InitConstIterator(CppRuntime.StringMap.const_iterator* iterator) {
		*(int*)iterator = 0;
		return iterator;
	}

	internal static unsafe CppRuntime.StringMap.const_iterator* InitConstIterator(CppRuntime.StringMap.const_iterator* iterator, CppRuntime.StringTree._Node* _Pnode) {
		*(int*)iterator = (int)_Pnode;
		return iterator;
	}

	internal static unsafe CppRuntime.StringMapPair* ConstIteratorValue(CppRuntime.StringMap.const_iterator* iterator) {
		return (CppRuntime.StringMapPair*)(*(int*)iterator + 12);
	}

	internal static unsafe CppRuntime.StringMap.const_iterator* DecrementIterator(CppRuntime.StringMap.const_iterator* iterator) {
		MapIteratorDecrement(iterator);
		return iterator;
	}

	/// <summary>
	/// Returns a fixed limit; the map argument is not read.
	/// </summary>
	internal static unsafe uint MaxSize(CppRuntime.StringMap* map) {
		return 536870911u;
	}

	internal static unsafe CppRuntime.StringTreePtr* Construct(CppRuntime.StringTreePtr* self, CppRuntime.StringMapCompare* _Parg, CppRuntime.StringPairAllocator* _Al) {
		return self;
	}

	internal static unsafe CppRuntime.StringMap.iterator* DecrementIterator(CppRuntime.StringMap.iterator* iterator) {
		MapIteratorDecrement((CppRuntime.StringMap.const_iterator*)iterator);
		return iterator;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorsDiffer(CppRuntime.StringMap.const_iterator* iterator, CppRuntime.StringMap.const_iterator* _Right) {
		return *(int*)iterator != *(int*)_Right;
	}

	/// <summary>
	/// Frees a subtree by looping down left children and recursing into each right child, so
	/// recursion depth follows right branches, not the subtree size. For each node, it erases the
	/// right subtree, steps to the left child, frees the value's GCHandle and deletes the node. It
	/// stops at a node whose marker byte at offset 21 is set, so passing such a node does nothing.
	/// </summary>
	internal static unsafe void EraseSubtree(CppRuntime.StringMap* map, CppRuntime.StringTree._Node* _Rootnode) {
		CppRuntime.StringTree._Node* node = _Rootnode;
		if (*((sbyte*)_Rootnode + 21) == 0) {
			do {
				EraseSubtree(map, *(CppRuntime.StringTree._Node**)((byte*)node + 8));
				// The left child is read before the node is deleted, because the node's memory is
				// not readable afterwards.
				node = *(CppRuntime.StringTree._Node**)node;
				CppRuntime.StringMapPair* pair = (CppRuntime.StringMapPair*)((byte*)_Rootnode + 12);
				NativeContext* handle = (NativeContext*)((byte*)pair + 4);
				GCHandle.FromIntPtr(new IntPtr(*(int*)handle)).Free();
				*(int*)handle = 0;
				delete(_Rootnode);
				_Rootnode = node;
			} while (*((sbyte*)node + 21) == 0);
		}
	}

	internal static unsafe CppRuntime.StringTree* Construct(CppRuntime.StringTree* self, CppRuntime.StringMapCompare* _Parg, CppRuntime.StringPairAllocator* _Al) {
		return self;
	}

	internal static unsafe uint MaxSize(CppRuntime.StringPairAllocator* allocator) {
		return 536870911u;
	}

	/// <summary>
	/// A null slot is skipped; otherwise the node pointer is copied in.
	/// </summary>
	internal static unsafe void ConstructSlot(CppRuntime.StringNodePointerAllocator* allocator, CppRuntime.StringTree._Node** _Ptr, CppRuntime.StringTree._Node** _Val) {
		if (_Ptr != null) {
			*(int*)_Ptr = *(int*)_Val;
		}
	}

	/// <summary>
	/// Applies the same copy rule as the other InitPair: the key is copied, and the handle is
	/// allocated anew.
	/// </summary>
	internal static unsafe CppRuntime.StringMapPair* InitPair(CppRuntime.StringMapPair* pair, CppRuntime.StringMapPair* source) {
		*(int*)pair = *(int*)source;
		GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)source + 4)));
		*(int*)((byte*)pair + 4) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
		return pair;
	}

	internal static unsafe CppRuntime.StringTreeNod* Construct(CppRuntime.StringTreeNod* self, CppRuntime.StringMapCompare _Parg, CppRuntime.StringPairAllocator* _Al) {
		return self;
	}

	internal static unsafe CppRuntime.StringTreeAllocator* Construct(CppRuntime.StringTreeAllocator* self, CppRuntime.StringPairAllocator* other) {
		return self;
	}

	/// <summary>
	/// When the keys are equal, the left pointer is returned.
	/// </summary>
	internal static unsafe uint* MinKey(uint* _Left, uint* _Right) {
		uint* smaller;
		if (*_Right < *_Left) {
			smaller = _Right;
		} else {
			smaller = _Left;
		}
		return smaller;
	}

	/// <summary>
	/// Swapping a byte with itself is skipped.
	/// </summary>
	internal static unsafe void SwapBytes(sbyte* _Left, sbyte* _Right) {
		if (_Left != _Right) {
			sbyte saved = *_Left;
			*_Left = *_Right;
			*_Right = saved;
		}
	}

	internal static unsafe void DestroyNodeValue(CppRuntime.StringTree._Node* _Ptr) {
		CppRuntime.StringMapPair* pair = (CppRuntime.StringMapPair*)((byte*)_Ptr + 12);
		NativeContext* handle = (NativeContext*)((byte*)pair + 4);
		GCHandle.FromIntPtr(new IntPtr(*(int*)handle)).Free();
		*(int*)handle = 0;
	}

	internal static unsafe void DestroySlot(CppRuntime.StringTree._Node** _Ptr) {
	}

	internal static unsafe CppRuntime.StringNodePointerAllocator* Construct(CppRuntime.StringNodePointerAllocator* self, CppRuntime.StringPairAllocator* other) {
		return self;
	}

	internal static unsafe CppRuntime.StringNodeAllocator* Construct(CppRuntime.StringNodeAllocator* self, CppRuntime.StringPairAllocator* other) {
		return self;
	}

	internal static unsafe void ConstructSlot(CppRuntime.StringTree._Node** _Ptr, CppRuntime.StringTree._Node** _Val) {
		if (_Ptr != null) {
			*(int*)_Ptr = *(int*)_Val;
		}
	}

	/// <summary>
	/// Always frees the value's handle; when bit 1 of flags is set, it also frees the node memory.
	/// The node pointer is returned either way.
	/// </summary>
	internal static unsafe void* DestroyNode(CppRuntime.StringTree._Node* node, uint flags) {
		CppRuntime.StringMapPair* pair = (CppRuntime.StringMapPair*)((byte*)node + 12);
		NativeContext* handle = (NativeContext*)((byte*)pair + 4);
		GCHandle.FromIntPtr(new IntPtr(*(int*)handle)).Free();
		*(int*)handle = 0;
		if ((flags & 1u) != 0u) {
			delete(node);
		}
		return node;
	}

	/// <summary>
	/// Frees only the value handle and leaves the node memory allocated.
	/// </summary>
	internal static unsafe void DestructNode(CppRuntime.StringTree._Node* node) {
		CppRuntime.StringMapPair* pair = (CppRuntime.StringMapPair*)((byte*)node + 12);
		NativeContext* handle = (NativeContext*)((byte*)pair + 4);
		GCHandle.FromIntPtr(new IntPtr(*(int*)handle)).Free();
		*(int*)handle = 0;
	}
	#endregion

	#region MixerFront_Interop
	/// <summary>
	/// Has an empty body, so nothing is released here.
	/// </summary>
	internal static unsafe void ReleaseStrip(StripImp* strip) {
	}

	/// <summary>
	/// Reads the common strip pointer from offset 20 of the native strip.
	/// </summary>
	internal static unsafe CommonMixerStrip* GetCommonStrip(StripImp* strip) {
		return (CommonMixerStrip*)*(int*)((byte*)strip + 20);
	}

	internal static unsafe void DestroyStrip(StripImp* strip) {
	}
	#endregion

	#region WinStrip_Interop2
	/// <summary>
	/// Every value accessor goes through GetControlSack, so it reads or writes whichever sack the
	/// strip exposes at that moment.
	/// </summary>
	internal static unsafe double GetMeterLevel(WinStripImp* strip) {
		return GetControlSack(strip).MeterLevel;
	}

	internal static unsafe double GetVolume(WinStripImp* strip) {
		return GetControlSack(strip).Volume;
	}

	internal static unsafe void SetMeterLevel(WinStripImp* strip, double dVal) {
		GetControlSack(strip).MeterLevel = dVal;
	}

	internal static unsafe void SetVolume(WinStripImp* strip, double dVal) {
		GetControlSack(strip).Volume = dVal;
	}

	internal static unsafe double GetPan(WinStripImp* strip) {
		return GetControlSack(strip).Pan;
	}

	internal static unsafe void SetPan(WinStripImp* strip, double dVal) {
		GetControlSack(strip).Pan = dVal;
	}

	internal static unsafe double GetTrim(WinStripImp* strip) {
		return GetControlSack(strip).Trim;
	}

	internal static unsafe void SetTrim(WinStripImp* strip, double dTrim) {
		GetControlSack(strip).Trim = dTrim;
	}

	/// <summary>
	/// Offset 24 holds the primary view's GCHandle and offset 28 the extended view's.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HasPrimaryStrip(WinStripImp* strip) {
		GCHandle primary = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)strip + 24)));
		return primary.Target != null;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HasExtendedStrip(WinStripImp* strip) {
		GCHandle extended = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)strip + 28)));
		return extended.Target != null;
	}

	/// <summary>
	/// Prefers the extended view when it exists and the byte at offset 36 is nonzero, then the
	/// primary view, then a spare sack kept in the handle at offset 32. The spare is created on
	/// first use and stored back into that handle, so values set on a strip without views persist
	/// across calls. A Group strip has no extended view, so its primary sack serves whatever the
	/// byte holds.
	/// </summary>
	internal static unsafe ControlSack GetControlSack(WinStripImp* strip) {
		GCHandle extended = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)strip + 28)));
		if (extended.Target != null && *((byte*)strip + 36) != 0) {
			return ((BaseStrip)extended.Target).Sack();
		}
		GCHandle primary = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)strip + 24)));
		if (primary.Target != null) {
			return ((BaseStrip)primary.Target).Sack();
		}
		GCHandle spare = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)strip + 32)));
		if (spare.Target == null) {
			spare.Target = new ControlSack();
		}
		return (ControlSack)spare.Target;
	}

	/// <summary>
	/// Sets the static nativeHandle back to zero.
	/// </summary>
	internal static void ResetNativeHandle() {
		nativeHandle = new IntPtr(0);
	}

	/// <summary>
	/// Does nothing when no window is given; otherwise it adds each view that exists, primary
	/// before extended.
	/// </summary>
	internal static unsafe void AttachStrips(WinStripImp* strip, MixerWindow pMixer) {
		if (pMixer != null) {
			GCHandle primary = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)strip + 24)));
			if (primary.Target != null) {
				pMixer.AddStrip((BaseStrip)primary.Target);
			}
			GCHandle extended = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)strip + 28)));
			if (extended.Target != null) {
				pMixer.AddStrip((BaseStrip)extended.Target);
			}
		}
	}
	#endregion

}
