/*
 * Supplies the low-level memory and object-lifetime helpers behind a C++-style vector of toolbar
 * buttons, plus the forwarding layer between a native form object and the managed mixer window.
 * The uint helpers copy, move and fill raw 4-byte ranges. The vector stores three 32-bit addresses
 * at offsets 4, 8 and 12 (first, last, end of capacity). Each 4-byte slot holds a GCHandle that it
 * owns, so constructing a slot allocates a handle and destroying one frees it. Window methods read
 * a GCHandle at offset 8 of the native form and act only when its target is non-null.
 * CreateFormBuilder builds the native form first and then the builder that wraps it.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MixerFront;
using WinControls;

internal partial class Module1
{
	/// <summary>
	/// Copies [_First, _Last) so that it ends just before _Dest and returns the new start. For
	/// example, with _First=0x1000, _Last=0x100C and _Dest=0x2010, count is 3 and byteCount is 12,
	/// so the result is 0x2004 and bytes 0x2004..0x200F are written.
	/// </summary>
	internal unsafe static uint* CopyBackward([In] uint* _First, uint* _Last, [In] uint* _Dest)
	{
		int count = (int)(_Last - _First);
		int byteCount = count * 4;
		uint* result = (uint*)((byte*)_Dest - byteCount);
		// An empty or reversed range skips the copy, and _Dest minus zero bytes is returned.
		if (count > 0)
		{
			// Passes byteCount as both the destination size and the copy length, so the caller
			// must ensure the destination range [result, _Dest) is writable.
			Module1.memmove_s((void*)result, (uint)byteCount, (void*)_First, (uint)byteCount);
		}
		return result;
	}

	/// <summary>
	/// Returns an empty tag whose only role is to pick an overload; neither pointer is read.
	/// </summary>
	internal unsafe static CppRuntime._Scalar_ptr_iterator_tag GetScalarPtrCategory([In] uint** first, [In] uint** last)
	{
		return new CppRuntime._Scalar_ptr_iterator_tag();
	}

	/// <summary>
	/// Elements are plain uints, so there is nothing to release and the range is left as it is.
	/// </summary>
	internal unsafe static void DestroyRange([In] uint* _First, [In] uint* _Last, [In] CppRuntime.UIntAllocator* _Al, [In] CppRuntime._Scalar_ptr_iterator_tag scalarTag)
	{
	}

	/// <summary>
	/// Writes *_Val into _Count consecutive uints starting at _First; a count of 0 writes nothing.
	/// The allocator and tag arguments are not used.
	/// </summary>
	internal unsafe static void FillN([In] uint* _First, [In] uint _Count, [In] uint* _Val, [In] CppRuntime.UIntAllocator* _Al, CppRuntime._Scalar_ptr_iterator_tag scalarTag, CppRuntime._Range_checked_iterator_tag checkedTag)
	{
		uint* ptr = _First;
		for (uint remaining = _Count; remaining != 0U; remaining -= 1U)
		{
			*ptr = *_Val;
			ptr++;
		}
	}

	/// <summary>
	/// Copies [_First, _Last) forward to _Dest and returns _Dest plus the element count, which is
	/// one past the last element written. For example, 4 elements at _Dest=0x3000 give 0x3010.
	/// </summary>
	internal unsafe static uint* UninitializedCopy([In] uint* _First, [In] uint* _Last, uint* _Dest, [In] CppRuntime.UIntAllocator* _Al)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)count * 4;
		uint* ptr = (uint*)((byte*)_Dest + byteCount);
		if (count > 0U)
		{
			Module1.memmove_s((void*)_Dest, (uint)byteCount, (void*)_First, (uint)byteCount);
		}
		return ptr;
	}

	/// <summary>
	/// Stores *_Val into every uint in [_First, _Last); when the two pointers are equal it writes
	/// nothing.
	/// </summary>
	internal unsafe static void Fill([In] uint* _First, [In] uint* _Last, [In] uint* _Val)
	{
		if (_First != _Last)
		{
			do
			{
				*_First = *_Val;
				_First++;
			}
			while (_First != _Last);
		}
	}

	/// <summary>
	/// Returns the caller-supplied category pointer unchanged, so the result always aliases the
	/// argument.
	/// </summary>
	internal unsafe static CppRuntime.random_access_iterator_tag* GetIteratorCategory([In] CppRuntime.random_access_iterator_tag* category, [In] uint** first, uint** last)
	{
		return category;
	}

	internal unsafe static CppRuntime._Undefined_move_tag GetMoveCategory([In] uint** first)
	{
		return new CppRuntime._Undefined_move_tag();
	}

	/// <summary>
	/// Same arithmetic and result as CopyBackward; the trailing tag parameters only select this
	/// overload.
	/// </summary>
	internal unsafe static uint* CopyBackwardMove([In] uint* _First, [In] uint* _Last, [In] uint* _Dest, [In] CppRuntime.random_access_iterator_tag _First_dest_cat, [In] CppRuntime._Undefined_move_tag moveTag, [In] CppRuntime._Range_checked_iterator_tag checkedTag)
	{
		int count = (int)(_Last - _First);
		int byteCount = count * 4;
		uint* result = (uint*)((byte*)_Dest - byteCount);
		if (count > 0)
		{
			Module1.memmove_s((void*)result, (uint)byteCount, (void*)_First, (uint)byteCount);
		}
		return result;
	}

	internal unsafe static void FillN([In] uint* _First, [In] uint _Count, [In] uint* _Val)
	{
		uint* ptr = _First;
		for (uint remaining = _Count; remaining != 0U; remaining -= 1U)
		{
			*ptr = *_Val;
			ptr++;
		}
	}

	/// <summary>
	/// Same forward copy as UninitializedCopy; for uints a move is a byte copy, so the source is
	/// left unchanged.
	/// </summary>
	internal unsafe static uint* UninitializedMove([In] uint* _First, [In] uint* _Last, uint* _Dest, [In] CppRuntime.UIntAllocator* _Al, [In] CppRuntime._Undefined_move_tag moveTag, [In] CppRuntime._Range_checked_iterator_tag checkedTag)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)count * 4;
		uint* ptr = (uint*)((byte*)_Dest + byteCount);
		if (count > 0U)
		{
			Module1.memmove_s((void*)_Dest, (uint)byteCount, (void*)_First, (uint)byteCount);
		}
		return ptr;
	}

	internal unsafe static uint* CopyBackwardScalar([In] uint* _First, [In] uint* _Last, [In] uint* _Dest, CppRuntime.random_access_iterator_tag iteratorTag, [In] CppRuntime._Scalar_ptr_iterator_tag scalarTag, [In] CppRuntime._Range_checked_iterator_tag checkedTag)
	{
		int count = (int)(_Last - _First);
		int byteCount = count * 4;
		uint* result = (uint*)((byte*)_Dest - byteCount);
		if (count > 0)
		{
			Module1.memmove_s((void*)result, (uint)byteCount, (void*)_First, (uint)byteCount);
		}
		return result;
	}

	internal unsafe static CppRuntime.random_access_iterator_tag* GetIteratorCategory([In] CppRuntime.random_access_iterator_tag* category, [In] uint** first)
	{
		return category;
	}

	internal unsafe static void FillN([In] uint* _First, [In] uint _Count, [In] uint* _Val, CppRuntime.random_access_iterator_tag iteratorTag, [In] CppRuntime._Range_checked_iterator_tag checkedTag)
	{
		uint* ptr = _First;
		for (uint remaining = _Count; remaining != 0U; remaining -= 1U)
		{
			*ptr = *_Val;
			ptr++;
		}
	}

	internal unsafe static uint* UninitializedMove([In] uint* _First, [In] uint* _Last, uint* _Dest, [In] CppRuntime.UIntAllocator* _Al)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)count * 4;
		uint* ptr = (uint*)((byte*)_Dest + byteCount);
		if (count > 0U)
		{
			Module1.memmove_s((void*)_Dest, (uint)byteCount, (void*)_First, (uint)byteCount);
		}
		return ptr;
	}

	/// <summary>
	/// Unlike the other FillN overloads, this one advances _Count and _First directly, and the loop
	/// body runs only when _Count starts non-zero.
	/// </summary>
	internal unsafe static void FillN([In] uint* _First, uint _Count, [In] uint* _Val, [In] CppRuntime._Range_checked_iterator_tag checkedTag)
	{
		if (_Count != 0U)
		{
			do
			{
				*_First = *_Val;
				_Count -= 1U;
				_First++;
			}
			while (_Count != 0U);
		}
	}

	internal unsafe static uint* UninitializedCopy([In] uint* _First, [In] uint* _Last, uint* _Dest, [In] CppRuntime.UIntAllocator* _Al, [In] CppRuntime._Scalar_ptr_iterator_tag scalarTag, [In] CppRuntime._Range_checked_iterator_tag checkedTag)
	{
		uint count = (uint)(_Last - _First);
		int byteCount = (int)count * 4;
		uint* ptr = (uint*)((byte*)_Dest + byteCount);
		if (count > 0U)
		{
			Module1.memmove_s((void*)_Dest, (uint)byteCount, (void*)_First, (uint)byteCount);
		}
		return ptr;
	}

	internal unsafe static UISettings* InitSettings([In] UISettings* _this)
	{
		return _this;
	}

	/// <summary>
	/// Reads the element array's base address from offset 4 and returns base + _Pos*4. _Pos is not
	/// checked against any size, so the caller must keep it in range.
	/// </summary>
	internal unsafe static EnableState.State* GetStateAt([In] CppRuntime.ControlFlagBlock* _this, uint _Pos)
	{
		return (EnableState.State*)(*(int*)((byte*)_this + 4) + (int)(_Pos * 4U));
	}

	/// <summary>
	/// Zeroes first, last and end so that the vector is empty with no buffer; the word at offset 0
	/// is left as it is.
	/// </summary>
	internal unsafe static CppRuntime.ToolbarButtonVector* InitHandleVector([In] CppRuntime.ToolbarButtonVector* _this)
	{
		*(int*)((byte*)_this + 4) = 0;
		*(int*)((byte*)_this + 8) = 0;
		*(int*)((byte*)_this + 12) = 0;
		return _this;
	}

	internal unsafe static void DestroyHandleVector([In] CppRuntime.ToolbarButtonVector* _this)
	{
		Module1.TidyHandleVector(_this);
	}

	/// <summary>
	/// Same addressing as GetStateAt: the table base is read from offset 4 and the result is base +
	/// _Pos*4.
	/// </summary>
	internal unsafe static ITooltipFormatter** GetFormatterAt([In] CppRuntime.HandleTable* _this, uint _Pos)
	{
		return (ITooltipFormatter**)(*(int*)((byte*)_this + 4) + (int)(_Pos * 4U));
	}

	internal unsafe static void DestroyProxy([In] CppRuntime.VectorProxy* _this)
	{
	}

	/// <summary>
	/// Returns false for capacity 0 and leaves the three pointers null. Otherwise it allocates and
	/// sets first = last = buffer, with end = buffer + _Capacity*4. For example, 5 slots at 0x4000
	/// give an end of 0x4014.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AllocateHandleVector([In] CppRuntime.ToolbarButtonVector* _this, uint _Capacity)
	{
		*(int*)((byte*)_this + 4) = 0;
		*(int*)((byte*)_this + 8) = 0;
		*(int*)((byte*)_this + 12) = 0;
		if (_Capacity == 0U)
		{
			return false;
		}
		// 1073741823 is the largest count whose byte size (count*4) still fits in 32 bits.
		if (_Capacity > 1073741823U)
		{
			Module1.ThrowToolbarButtonLengthError();
		}
		// The vector address itself is passed as the allocator, since the allocator is treated as
		// living at offset 0 of the vector.
		HandleSlot* ptr = Module1.AllocateHandleSlots((CppRuntime.HandleSlotAllocator*)_this, _Capacity);
		*(int*)((byte*)_this + 4) = (int)ptr;
		*(int*)((byte*)_this + 8) = (int)ptr;
		*(int*)((byte*)_this + 12) = (int)_Capacity * 4 + (int)ptr;
		return true;
	}

	/// <summary>
	/// Frees the GCHandle in every constructed slot from first up to last, then deletes the buffer
	/// and resets all three pointers. Slots between last and end were never constructed, so they
	/// are not touched.
	/// </summary>
	internal unsafe static void TidyHandleVector([In] CppRuntime.ToolbarButtonVector* _this)
	{
		HandleSlot* first = (HandleSlot*)(*(int*)((byte*)_this + 4));
		// A null first means nothing was ever allocated, so no handles are freed and only the
		// pointers are reset.
		if (first != null)
		{
			HandleSlot* last = (HandleSlot*)(*(int*)((byte*)_this + 8));
			for (HandleSlot* ptr = first; ptr != last; ptr = (HandleSlot*)((byte*)ptr + 4))
			{
				IntPtr value = new IntPtr(*(int*)ptr);
				GCHandle gchandle = (GCHandle)value;
				gchandle.Free();
				*(int*)ptr = 0;
			}
			Module1.delete((void*)(*(int*)((byte*)_this + 4)));
		}
		*(int*)((byte*)_this + 4) = 0;
		*(int*)((byte*)_this + 8) = 0;
		*(int*)((byte*)_this + 12) = 0;
	}

	internal unsafe static CppRuntime.VectorProxy* InitProxy([In] CppRuntime.VectorProxy* _this, [In] CppRuntime.HandleSlotAllocator* _Al)
	{
		return _this;
	}

	internal unsafe static void DestroyStorage([In] CppRuntime.StorageBase* _this)
	{
	}

	internal unsafe static CppRuntime.HandleSlotAllocator* InitHandleSlotAllocator([In] CppRuntime.HandleSlotAllocator* _this)
	{
		return _this;
	}

	/// <summary>
	/// Matches the capacity limit enforced in AllocateHandleVector.
	/// </summary>
	internal unsafe static uint GetMaxSize([In] CppRuntime.ToolbarButtonVector* _this)
	{
		return 1073741823U;
	}

	/// <summary>
	/// Frees each slot's GCHandle in [_First, _Last) and zeroes the slot; the memory itself stays
	/// allocated and is still owned by the vector.
	/// </summary>
	internal unsafe static void DestroyHandles([In] CppRuntime.ToolbarButtonVector* _this, [In] HandleSlot* _First, [In] HandleSlot* _Last)
	{
		HandleSlot* ptr = _First;
		if (_First != _Last)
		{
			do
			{
				IntPtr value = new IntPtr(*(int*)ptr);
				GCHandle gchandle = (GCHandle)value;
				gchandle.Free();
				*(int*)ptr = 0;
				ptr = (HandleSlot*)((byte*)ptr + 4);
			}
			while (ptr != _Last);
		}
	}

	internal unsafe static CppRuntime.StorageBase* InitStorage([In] CppRuntime.StorageBase* _this, [In] CppRuntime.HandleSlotAllocator* _Al)
	{
		return _this;
	}

	/// <summary>
	/// count is not needed, because delete releases the whole block regardless of the element
	/// count.
	/// </summary>
	internal unsafe static void DeallocateSlots([In] CppRuntime.HandleSlotAllocator* _this, HandleSlot* _Ptr, uint count)
	{
		Module1.delete((void*)_Ptr);
	}

	internal unsafe static uint GetMaxSize([In] CppRuntime.HandleSlotAllocator* _this)
	{
		return 1073741823U;
	}

	internal unsafe static void DestroySlots([In] HandleSlot* _First, [In] HandleSlot* _Last, [In] CppRuntime.HandleSlotAllocator* _Al)
	{
		HandleSlot* ptr = _First;
		if (_First != _Last)
		{
			do
			{
				IntPtr value = new IntPtr(*(int*)ptr);
				GCHandle gchandle = (GCHandle)value;
				gchandle.Free();
				*(int*)ptr = 0;
				ptr = (HandleSlot*)((byte*)ptr + 4);
			}
			while (ptr != _Last);
		}
	}

	internal unsafe static CppRuntime._Nonscalar_ptr_iterator_tag GetNonscalarPtrCategory([In] HandleSlot** first, [In] HandleSlot** last)
	{
		return new CppRuntime._Nonscalar_ptr_iterator_tag();
	}

	/// <summary>
	/// Overload picked by the non-scalar tag; it does the same per-slot handle release as
	/// DestroyHandles.
	/// </summary>
	internal unsafe static void DestroySlots([In] HandleSlot* _First, [In] HandleSlot* _Last, [In] CppRuntime.HandleSlotAllocator* _Al, [In] CppRuntime._Nonscalar_ptr_iterator_tag nonscalarTag)
	{
		if (_First != _Last)
		{
			do
			{
				IntPtr value = new IntPtr(*(int*)_First);
				GCHandle gchandle = (GCHandle)value;
				gchandle.Free();
				*(int*)_First = 0;
				_First = (HandleSlot*)((byte*)_First + 4);
			}
			while (_First != _Last);
		}
	}

	internal unsafe static void DestroySlot([In] CppRuntime.HandleSlotAllocator* _this, [In] HandleSlot* _Ptr)
	{
		IntPtr value = new IntPtr(*(int*)_Ptr);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(int*)_Ptr = 0;
	}

	internal unsafe static void DestroySlot([In] HandleSlot* _Ptr)
	{
		IntPtr value = new IntPtr(*(int*)_Ptr);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(int*)_Ptr = 0;
	}

	/// <summary>
	/// Always frees the handle; bit 0 of flags also releases the slot's memory. The pointer is
	/// returned even after deletion, so callers must not dereference it when bit 0 was set.
	/// </summary>
	internal unsafe static void* DeleteSlot([In] HandleSlot* _Ptr, uint flags)
	{
		IntPtr value = new IntPtr(*(int*)_Ptr);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(int*)_Ptr = 0;
		if ((flags & 1U) != 0U)
		{
			Module1.delete((void*)_Ptr);
		}
		return (void*)_Ptr;
	}

	[DebuggerStepThrough]
	internal unsafe static void ReleaseSlot([In] HandleSlot* _Ptr)
	{
		IntPtr value = new IntPtr(*(int*)_Ptr);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(int*)_Ptr = 0;
	}

	/// <summary>
	/// Resets the static firstRoot field to a zero IntPtr.
	/// </summary>
	internal static void ClearFirstRoot()
	{
		Module1.firstRoot = new IntPtr(0);
	}

	/// <summary>
	/// Begin and end iterators copy the raw first/last addresses from offsets 4 and 8 into the
	/// iterator's only word.
	/// </summary>
	internal unsafe static CppRuntime.ToolbarButtonIterator* GetBegin([In] CppRuntime.ToolbarButtonVector* _this, [In] CppRuntime.ToolbarButtonIterator* iterator)
	{
		*(int*)iterator = *(int*)((byte*)_this + 4);
		return iterator;
	}

	internal unsafe static CppRuntime.ToolbarButtonIterator* GetEnd([In] CppRuntime.ToolbarButtonVector* _this, [In] CppRuntime.ToolbarButtonIterator* iterator)
	{
		*(int*)iterator = *(int*)((byte*)_this + 8);
		return iterator;
	}

	internal unsafe static HandleSlot* GetPointer([In] CppRuntime.ToolbarButtonIterator* _this)
	{
		return (HandleSlot*)(*(int*)_this);
	}

	/// <summary>
	/// Iterators compare by address only, so iterators from different vectors can compare equal
	/// only if the addresses match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorsDiffer([In] CppRuntime.ToolbarButtonConstIterator* _this, [In] CppRuntime.ToolbarButtonConstIterator* _Right)
	{
		return *(int*)_this != *(int*)_Right;
	}

	/// <summary>
	/// Allocates a new normal GCHandle to t and stores its 32-bit value, so the slot keeps t alive
	/// until the handle is freed.
	/// </summary>
	internal unsafe static HandleSlot* InitSlot([In] HandleSlot* _this, [In] ActiveBackerToolbarButton t)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(int*)_this = (int)intPtr.ToPointer();
		return _this;
	}

	[SpecialName]
	internal unsafe static HandleSlot* InitSlot([In] HandleSlot* _this, [In] HandleSlot* r)
	{
		IntPtr value = new IntPtr(*(int*)r);
		GCHandle gchandle = (GCHandle)value;
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(gchandle.Target);
		*(int*)_this = (int)intPtr.ToPointer();
		return _this;
	}

	/// <summary>
	/// Throws if the slot does not hold a valid handle, and throws an invalid-cast error if the
	/// target is not an ActiveBackerToolbarButton.
	/// </summary>
	internal unsafe static ActiveBackerToolbarButton GetButton([In] HandleSlot* _this)
	{
		IntPtr value = new IntPtr(*(int*)_this);
		GCHandle gchandle = (GCHandle)value;
		return (ActiveBackerToolbarButton)gchandle.Target;
	}

	internal unsafe static ActiveBackerToolbarButton GetTargetButton([In] HandleSlot* _this)
	{
		IntPtr value = new IntPtr(*(int*)_this);
		GCHandle gchandle = (GCHandle)value;
		return (ActiveBackerToolbarButton)gchandle.Target;
	}

	/// <summary>
	/// Returns (end - first)/4 in slots, or 0 when no buffer exists. For example, first=0x4000 and
	/// end=0x4014 give 5.
	/// </summary>
	internal unsafe static uint GetCapacity([In] CppRuntime.ToolbarButtonVector* _this)
	{
		uint first = (uint)(*(int*)((byte*)_this + 4));
		uint result;
		if (first == 0U)
		{
			result = 0U;
		}
		else
		{
			result = (uint)((*(int*)((byte*)_this + 12) - (int)first) >> 2);
		}
		return result;
	}

	/// <summary>
	/// Returns (last - first)/4 with no null check; an empty vector gives 0 because both pointers
	/// are equal, including when both are null.
	/// </summary>
	internal unsafe static uint GetSize([In] CppRuntime.ToolbarButtonVector* _this)
	{
		return (uint)((*(int*)((byte*)_this + 8) - *(int*)((byte*)_this + 4)) >> 2);
	}

	internal unsafe static CppRuntime.ToolbarButtonIterator* InitIterator([In] CppRuntime.ToolbarButtonIterator* _this, [In] HandleSlot* _Ptr)
	{
		*(int*)_this = (int)_Ptr;
		return _this;
	}

	/// <summary>
	/// Steps forward one 4-byte slot.
	/// </summary>
	internal unsafe static CppRuntime.ToolbarButtonIterator* Increment([In] CppRuntime.ToolbarButtonIterator* _this)
	{
		*(int*)_this = *(int*)_this + 4;
		return _this;
	}

	internal unsafe static HandleSlot* GetPointer([In] CppRuntime.ToolbarButtonConstIterator* _this)
	{
		return (HandleSlot*)(*(int*)_this);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorsEqual([In] CppRuntime.ToolbarButtonConstIterator* _this, [In] CppRuntime.ToolbarButtonConstIterator* _Right)
	{
		return *(int*)_this == *(int*)_Right;
	}

	internal unsafe static CppRuntime.ToolbarButtonConstIterator* InitIterator([In] CppRuntime.ToolbarButtonConstIterator* _this, [In] HandleSlot* _Ptr)
	{
		*(int*)_this = (int)_Ptr;
		return _this;
	}

	internal unsafe static CppRuntime.ToolbarButtonConstIterator* Increment([In] CppRuntime.ToolbarButtonConstIterator* _this)
	{
		*(int*)_this = *(int*)_this + 4;
		return _this;
	}

	/// <summary>
	/// Result is in slots: 0x4010 minus 0x4004 is 12 bytes, and 12&gt;&gt;2 gives 3. The arithmetic
	/// shift keeps negative differences negative.
	/// </summary>
	internal unsafe static int Difference([In] CppRuntime.ToolbarButtonConstIterator* _this, [In] CppRuntime.ToolbarButtonConstIterator* _Right)
	{
		return (*(int*)_this - *(int*)_Right) >> 2;
	}

	/// <summary>
	/// _Off is scaled to bytes by &lt;&lt;2, so an offset of -2 moves back 8 bytes.
	/// </summary>
	internal unsafe static CppRuntime.ToolbarButtonIterator* Advance([In] CppRuntime.ToolbarButtonIterator* _this, int _Off)
	{
		*(int*)_this = *(int*)_this + (_Off << 2);
		return _this;
	}

	internal unsafe static CppRuntime.ToolbarButtonConstIterator* Advance([In] CppRuntime.ToolbarButtonConstIterator* _this, int _Off)
	{
		*(int*)_this = *(int*)_this + (_Off << 2);
		return _this;
	}

	internal unsafe static void FillSlots([In] HandleSlot* _First, [In] HandleSlot* _Last, [In] HandleSlot* _Val)
	{
		Module1.FillSlotRange(_First, _Last, _Val);
	}

	internal unsafe static CppRuntime.random_access_iterator_tag* GetIteratorCategory([In] CppRuntime.random_access_iterator_tag* category, [In] HandleSlot** first, HandleSlot** last)
	{
		return category;
	}

	/// <summary>
	/// Assigns each source button into the matching destination slot's existing handle rather than
	/// allocating new handles, so every destination slot must already hold a live GCHandle. It
	/// returns one past the last destination slot written.
	/// </summary>
	internal unsafe static HandleSlot* CopySlots([In] HandleSlot* _First, [In] HandleSlot* _Last, HandleSlot* _Dest, CppRuntime.random_access_iterator_tag iteratorTag, [In] CppRuntime._Nonscalar_ptr_iterator_tag nonscalarTag, [In] CppRuntime._Range_checked_iterator_tag checkedTag)
	{
		if (_First != _Last)
		{
			do
			{
				IntPtr value = new IntPtr(*(int*)_First);
				GCHandle gchandle = (GCHandle)value;
				ActiveBackerToolbarButton val = (ActiveBackerToolbarButton)gchandle.Target;
				IntPtr destValue = new IntPtr(*(int*)_Dest);
				GCHandle destHandle = (GCHandle)destValue;
				destHandle.Target = val;
				_Dest = (HandleSlot*)((byte*)_Dest + 4);
				_First = (HandleSlot*)((byte*)_First + 4);
			}
			while (_First != _Last);
		}
		return _Dest;
	}

	/// <summary>
	/// Points every slot's existing handle in [_First, _Last) at *_Val's target; no handles are
	/// allocated or freed.
	/// </summary>
	internal unsafe static void FillSlotRange(HandleSlot* _First, HandleSlot* _Last, [In] HandleSlot* _Val)
	{
		if (_First != _Last)
		{
			do
			{
				IntPtr value = new IntPtr(*(int*)_Val);
				GCHandle gchandle = (GCHandle)value;
				ActiveBackerToolbarButton val = (ActiveBackerToolbarButton)gchandle.Target;
				IntPtr destValue = new IntPtr(*(int*)_First);
				GCHandle destHandle = (GCHandle)destValue;
				destHandle.Target = val;
				_First = (HandleSlot*)((byte*)_First + 4);
			}
			while (_First != _Last);
		}
	}

	internal unsafe static CppRuntime._Undefined_move_tag GetMoveCategory([In] HandleSlot** first)
	{
		return new CppRuntime._Undefined_move_tag();
	}

	/// <summary>
	/// Allocates a fresh handle to _Val's target inside the uninitialized slot _Ptr; a null _Ptr is
	/// skipped but still counts as constructed.
	/// </summary>
	internal unsafe static void ConstructSlot([In] CppRuntime.HandleSlotAllocator* _this, HandleSlot* _Ptr, [In] HandleSlot* _Val)
	{
		void* place = (void*)_Ptr;
		HandleSlot* ptr = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				IntPtr value = new IntPtr(*(int*)_Val);
				GCHandle gchandle = (GCHandle)value;
				IntPtr intPtr = (IntPtr)GCHandle.Alloc(gchandle.Target);
				*(int*)_Ptr = (int)intPtr.ToPointer();
			}
			constructed = true;
		}
		finally
		{
			// Reached only if GCHandle.Alloc or reading _Val throws; the matching placement delete
			// is called with the same address before the exception continues.
			if (!constructed)
			{
				Module1.delete((void*)ptr, place);
			}
		}
	}

	/// <summary>
	/// Retargets this slot's existing handle to r's button. Both slots keep separate handles, and
	/// no handle is created or freed.
	/// </summary>
	internal unsafe static HandleSlot* AssignSlot([In] HandleSlot* _this, [In] HandleSlot* r)
	{
		IntPtr value = new IntPtr(*(int*)r);
		GCHandle gchandle = (GCHandle)value;
		ActiveBackerToolbarButton val = (ActiveBackerToolbarButton)gchandle.Target;
		IntPtr destValue = new IntPtr(*(int*)_this);
		GCHandle destHandle = (GCHandle)destValue;
		destHandle.Target = val;
		return _this;
	}

	/// <summary>
	/// Walks both ranges downward, pre-decrementing _Last and _Dest before each assignment, and
	/// returns the lowest destination slot written. Copying from the back keeps a source range that
	/// overlaps the end of the destination intact.
	/// </summary>
	internal unsafe static HandleSlot* CopySlotsBackward([In] HandleSlot* _First, [In] HandleSlot* _Last, HandleSlot* _Dest, CppRuntime.random_access_iterator_tag iteratorTag, [In] CppRuntime._Nonscalar_ptr_iterator_tag nonscalarTag, [In] CppRuntime._Range_checked_iterator_tag checkedTag)
	{
		if (_First != _Last)
		{
			do
			{
				_Last = (HandleSlot*)((byte*)_Last - 4);
				_Dest = (HandleSlot*)((byte*)_Dest - 4);
				IntPtr value = new IntPtr(*(int*)_Last);
				GCHandle gchandle = (GCHandle)value;
				ActiveBackerToolbarButton val = (ActiveBackerToolbarButton)gchandle.Target;
				IntPtr destValue = new IntPtr(*(int*)_Dest);
				GCHandle destHandle = (GCHandle)destValue;
				destHandle.Target = val;
			}
			while (_Last != _First);
		}
		return _Dest;
	}

	internal unsafe static void ConstructSlot(HandleSlot* _Ptr, [In] HandleSlot* _Val)
	{
		void* place = (void*)_Ptr;
		HandleSlot* ptr = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				IntPtr value = new IntPtr(*(int*)_Val);
				GCHandle gchandle = (GCHandle)value;
				IntPtr intPtr = (IntPtr)GCHandle.Alloc(gchandle.Target);
				*(int*)_Ptr = (int)intPtr.ToPointer();
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				Module1.delete((void*)ptr, place);
			}
		}
	}

	internal unsafe static void InitFormImp([In] FormImp* _this)
	{
	}

	internal unsafe static void DestroyFormImp([In] FormImp* _this)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryGetText([In] FormImp* _this, [In] char* str, uint* len)
	{
		return false;
	}

	internal unsafe static void SetText([In] FormImp* _this, [In] char* str, uint len)
	{
	}

	/// <summary>
	/// The owning builder pointer is stored at offset 4 of the form object.
	/// </summary>
	internal unsafe static CommonFormBuilder* GetOwner([In] FormImp* _this)
	{
		return (CommonFormBuilder*)(*(int*)((byte*)_this + 4));
	}

	internal unsafe static void UpdateForm([In] FormImp* _this)
	{
	}

	/// <summary>
	/// The word at offset 8 must be an allocated GCHandle; only its target may be null. Converting
	/// a zero value would throw instead of returning false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasWindow([In] WinFormImp* _this)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		return ((gchandle.Target == null) ? 0 : 1) != 0;
	}

	/// <summary>
	/// The implementation pointer is the first word of the StringManager.
	/// </summary>
	internal unsafe static StringManagerImp* GetStringManagerImp([In] StringManager* _this)
	{
		return (StringManagerImp*)(*(int*)_this);
	}

	/// <summary>
	/// Resets the static secondRoot field to a zero IntPtr.
	/// </summary>
	internal static void ClearSecondRoot()
	{
		Module1.secondRoot = new IntPtr(0);
	}

	/// <summary>
	/// Builds a 12-byte WinFormImp and then a 120-byte CommonFormBuilder that wraps it, and returns
	/// the builder as an IFormBuilder. If the first allocation returns null, the builder is still
	/// created, with a null form.
	/// </summary>
	internal unsafe static IFormBuilder* CreateFormBuilder([In] IBuilderFactory* _this, [In] IMixerUICallbacks* pReceiver, [In] IWindowHandleCourier* pHandle, [MarshalAs(UnmanagedType.U1)] bool suppressToolbar)
	{
		WinFormImp* ptr = (WinFormImp*)Module1.@new(12U);
		bool formCreated = false;
		WinFormImp* form;
		try
		{
			if (ptr != null)
			{
				form = Module1.InitWinFormImp(ptr, pHandle, suppressToolbar);
			}
			else
			{
				form = null;
			}
			formCreated = true;
		}
		finally
		{
			// formCreated stays false only when InitWinFormImp throws, so the raw 12-byte block is
			// released before the exception leaves this method.
			if (!formCreated)
			{
				Module1.delete((void*)ptr);
			}
		}
		CommonFormBuilder* builderMemory = (CommonFormBuilder*)Module1.@new(120U);
		bool builderCreated = false;
		CommonFormBuilder* builder;
		try
		{
			if (builderMemory != null)
			{
				builder = Module1.InitCommonFormBuilder(builderMemory, pReceiver, (FormImp*)form, suppressToolbar);
			}
			else
			{
				builder = null;
			}
			builderCreated = true;
		}
		finally
		{
			// Same guard for the builder; in that case the form built above is not freed here.
			if (!builderCreated)
			{
				Module1.delete((void*)builderMemory);
			}
		}
		return (IFormBuilder*)builder;
	}

	/// <summary>
	/// Every forwarding method below follows the same pattern: read the handle at offset 8, do
	/// nothing (or return false) when its target is null, and otherwise cast the target and forward
	/// the call.
	/// </summary>
	internal unsafe static void SetToolbarTooltips([In] WinFormImp* _this, [In] ITooltipTruck* pTips)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		if (((gchandle.Target == null) ? 0 : 1) != 0)
		{
			IntPtr formValue = new IntPtr(*(int*)((byte*)_this + 8));
			GCHandle formHandle = (GCHandle)formValue;
			((MixerWindow)formHandle.Target).SetToolbarTooltips(pTips);
		}
	}

	internal unsafe static void SetFormStrings([In] WinFormImp* _this, [In] ITooltipTruck* pTips)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		if (((gchandle.Target == null) ? 0 : 1) != 0)
		{
			IntPtr formValue = new IntPtr(*(int*)((byte*)_this + 8));
			GCHandle formHandle = (GCHandle)formValue;
			((MixerWindow)formHandle.Target).SetFormStrings(pTips);
		}
	}

	internal unsafe static void InvalidateWindow([In] WinFormImp* _this)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		if (((gchandle.Target == null) ? 0 : 1) != 0)
		{
			IntPtr formValue = new IntPtr(*(int*)((byte*)_this + 8));
			GCHandle formHandle = (GCHandle)formValue;
			((System.Windows.Forms.Control)formHandle.Target).Invalidate(true);
		}
	}

	internal unsafe static void SuspendAllLayout([In] WinFormImp* _this)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		if (((gchandle.Target == null) ? 0 : 1) != 0)
		{
			IntPtr formValue = new IntPtr(*(int*)((byte*)_this + 8));
			GCHandle formHandle = (GCHandle)formValue;
			((MixerWindow)formHandle.Target).SuspendAllLayout();
		}
	}

	internal unsafe static void ResumeAllLayout([In] WinFormImp* _this)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		if (((gchandle.Target == null) ? 0 : 1) != 0)
		{
			IntPtr formValue = new IntPtr(*(int*)((byte*)_this + 8));
			GCHandle formHandle = (GCHandle)formValue;
			((MixerWindow)formHandle.Target).ResumeAllLayout();
		}
	}

	/// <summary>
	/// Returns true only when a window exists and ShowMixer was called on it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ShowMixer([In] WinFormImp* _this)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		bool result;
		if (((gchandle.Target == null) ? 0 : 1) == 0)
		{
			result = false;
		}
		else
		{
			IntPtr formValue = new IntPtr(*(int*)((byte*)_this + 8));
			GCHandle formHandle = (GCHandle)formValue;
			((MixerWindow)formHandle.Target).ShowMixer();
			result = true;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsVisible([In] WinFormImp* _this)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		bool result;
		if (((gchandle.Target == null) ? 0 : 1) == 0)
		{
			result = false;
		}
		else
		{
			IntPtr formValue = new IntPtr(*(int*)((byte*)_this + 8));
			GCHandle formHandle = (GCHandle)formValue;
			result = ((System.Windows.Forms.Control)formHandle.Target).Visible;
		}
		return result;
	}

	/// <summary>
	/// Converts width and height to right/bottom edges. For example, Left=10, Width=200, Top=20 and
	/// Height=100 give right 210 and bottom 120. On false, none of the out values are written.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetBounds([In] WinFormImp* _this, int* nLeft, int* nTop, int* nRight, int* nBottom)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		if (((gchandle.Target == null) ? 0 : 1) == 0)
		{
			return false;
		}
		System.Drawing.Rectangle bounds = ((System.Windows.Forms.Control)gchandle.Target).Bounds;
		*nLeft = bounds.Left;
		*nTop = bounds.Top;
		*nRight = bounds.Left + bounds.Width;
		*nBottom = bounds.Top + bounds.Height;
		return true;
	}

	/// <summary>
	/// Maps nAlpha from 0..255 onto Form.Opacity; for example, 128 becomes about 0.502 and 255
	/// becomes 1.0. Values outside 0..255 are passed through unclamped.
	/// </summary>
	internal unsafe static void SetAlpha([In] WinFormImp* _this, int nAlpha)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		if (((gchandle.Target == null) ? 0 : 1) != 0)
		{
			IntPtr formValue = new IntPtr(*(int*)((byte*)_this + 8));
			GCHandle formHandle = (GCHandle)formValue;
			((System.Windows.Forms.Form)formHandle.Target).Opacity = (double)nAlpha / 255.0;
			// FullyInvalidate is called only when fully opaque; partial opacity values only update
			// Opacity.
			if (nAlpha == 255)
			{
				IntPtr refreshValue = new IntPtr(*(int*)((byte*)_this + 8));
				GCHandle refreshHandle = (GCHandle)refreshValue;
				((MixerWindow)refreshHandle.Target).FullyInvalidate();
			}
		}
	}

	/// <summary>
	/// Mirrors ShowMixer: returns false when there is no window, and true once HideMixer has been
	/// forwarded.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HideMixer([In] WinFormImp* _this)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		bool result;
		if (((gchandle.Target == null) ? 0 : 1) == 0)
		{
			result = false;
		}
		else
		{
			IntPtr formValue = new IntPtr(*(int*)((byte*)_this + 8));
			GCHandle formHandle = (GCHandle)formValue;
			((MixerWindow)formHandle.Target).HideMixer();
			result = true;
		}
		return result;
	}

	internal unsafe static void SetButtonStates([In] WinFormImp* _this)
	{
		IntPtr value = new IntPtr(*(int*)((byte*)_this + 8));
		GCHandle gchandle = (GCHandle)value;
		if (((gchandle.Target == null) ? 0 : 1) != 0)
		{
			IntPtr formValue = new IntPtr(*(int*)((byte*)_this + 8));
			GCHandle formHandle = (GCHandle)formValue;
			((MixerWindow)formHandle.Target).SetButtonStates();
		}
	}
}
