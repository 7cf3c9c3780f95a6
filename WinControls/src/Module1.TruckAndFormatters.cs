/*
 * Low-level helpers that read and write fields at fixed byte offsets inside mixer objects, set
 * tooltip text tokens in a tooltip truck, build strip-data and truck objects, and manage arrays of
 * 4-byte pointer slots. The formatter handle table and the observer vector share one layout of
 * three addresses at offsets 4, 8 and 12: start of buffer, end of the used part, and end of
 * capacity. AllocateHandleTable sets that layout up, the Begin, End, Size and Capacity readers
 * derive values from it, and the Clear and Tidy helpers free the buffer and zero all three fields,
 * which is also how EnableState is torn down. The copy and move helpers use memmove_s, so
 * overlapping ranges copy correctly, and return the address just past what they wrote, or the
 * start of it for backward copies. Every stored pointer goes through an int cast, so the code
 * relies on 4-byte pointers.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Copies 16-byte EnableState records from [_First, _Last) so the range ends at _Dest, walking
    /// from the last record to the first. Because each element is written before earlier ones are
    /// read, a destination that overlaps the source further on in memory is still copied correctly.
    /// Returns the start of the written range; for 3 records, _Dest moves back 48 bytes.
    /// </summary>
    internal static unsafe EnableState* CopyStatesBackward(EnableState* _First, EnableState* _Last, EnableState* _Dest, CppRuntime.random_access_iterator_tag category, CppRuntime._Nonscalar_ptr_iterator_tag pointerKind, CppRuntime._Range_checked_iterator_tag rangeCheck)
    {
        while (_Last != _First)
        {
            // Step both pointers back one 16-byte record before copying, so _Last and _Dest always
            // name one-past positions until the loop ends.
            _Last = (EnableState*)((nint)_Last - 16);
            _Dest = (EnableState*)((nint)_Dest - 16);
            // AssignStateVector does the per-element assignment into an existing record, as
            // opposed to InitStateVector, which builds into fresh storage.
            AssignStateVector((CppRuntime.ControlFlagBlock*)_Dest, (CppRuntime.ControlFlagBlock*)_Last);
        }
        // When _First equals _Last nothing is copied and _Dest comes back unchanged.
        return _Dest;
    }

    /// <summary>
    /// Builds one EnableState at _Ptr as a copy of _Val through InitStateVector; a null _Ptr is
    /// skipped and counts as success.
    /// </summary>
    internal static unsafe void ConstructState(EnableState* _Ptr, EnableState* _Val)
    {
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                InitStateVector((CppRuntime.ControlFlagBlock*)_Ptr, (CppRuntime.ControlFlagBlock*)_Val);
            }
            constructed = true;
        }
        finally
        {
            // Reached only when InitStateVector throws. The block at _Ptr is then released so a failed build
            // does not keep its memory.
            if (!constructed)
            {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Frees the buffer whose address sits at offset 4, then zeroes offsets 4, 8 and 12 so the
    /// record looks empty. Running it twice is harmless, because the second pass sees a zero
    /// address and skips the delete.
    /// </summary>
    internal static unsafe void DestroyState(EnableState* _Ptr)
    {
        int* buffer = (int*)((nint)_Ptr + 4);
        uint storage = (uint)(*buffer);
        if (storage != 0u)
        {
            // The stored int is widened to uint only for the zero test; a zero address means no
            // buffer was ever attached.
            delete((void*)storage);
        }
        *buffer = 0;
        *(int*)((nint)_Ptr + 8) = 0;
        *(int*)((nint)_Ptr + 12) = 0;
    }

    /// <summary>
    /// Same teardown as DestroyState, then, when bit 1 of flags is set, also frees the record
    /// itself. The record's address is returned whether or not it was freed, so callers passing bit
    /// 1 must not touch it afterwards.
    /// </summary>
    internal static unsafe void* DeleteState(EnableState* state, uint flags)
    {
        int* buffer = (int*)((nint)state + 4);
        uint storage = (uint)(*buffer);
        if (storage != 0u)
        {
            delete((void*)storage);
        }
        *buffer = 0;
        *(int*)((nint)state + 8) = 0;
        *(int*)((nint)state + 12) = 0;
        // Only the lowest bit is tested; any other bits in flags have no effect here.
        if ((flags & 1u) != 0u)
        {
            delete((void*)state);
        }
        return (void*)state;
    }

    /// <summary>
    /// Stores the token at offset 12 of the data object, then ORs 2 into the int at offset 4. Each
    /// of the three token setters uses its own offset and its own bit, so the bits accumulate and
    /// never clear one another.
    /// </summary>
    internal static unsafe void SetTitleToken(MixerFront.CommonDataObject* data, MixerFront.StringToken* token)
    {
        AssignStringToken((MixerFront.StringToken*)((nint)data + 12), token);
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) | 2;
    }

    /// <summary>
    /// Token at offset 16, bit value 128 in the same word at offset 4.
    /// </summary>
    internal static unsafe void SetDescriptionToken(MixerFront.CommonDataObject* data, MixerFront.StringToken* token)
    {
        AssignStringToken((MixerFront.StringToken*)((nint)data + 16), token);
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) | 128;
    }

    /// <summary>
    /// Token at offset 20, bit value 256 in the same word at offset 4.
    /// </summary>
    internal static unsafe void SetTooltipToken(MixerFront.CommonDataObject* data, MixerFront.StringToken* token)
    {
        AssignStringToken((MixerFront.StringToken*)((nint)data + 20), token);
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) | 256;
    }

    /// <summary>
    /// Writes the receiver address into offset 48 of the strip and overwrites any earlier receiver;
    /// nothing is released.
    /// </summary>
    internal static unsafe void SetUICallbacks(MixerFront.CommonMixerStrip* strip, MixerFront.IMixerUICallbacks* pReceiver)
    {
        *(int*)((nint)strip + 48) = (int)pReceiver;
    }

    /// <summary>
    /// Writes the owning strip's address into offset 176 of the internal strip.
    /// </summary>
    internal static unsafe void SetOwnerStrip(MixerFront.CommonMixerInternalStrip* internalStrip, MixerFront.CommonMixerStrip* pStrip)
    {
        *(int*)((nint)internalStrip + 176) = (int)pStrip;
    }

    /// <summary>
    /// Reads the receiver address stored at offset 4 of the link object.
    /// </summary>
    internal static unsafe MixerFront.IMixerUICallbacks* GetUICallbacks(MixerFront.CallbackLink* link)
    {
        return (MixerFront.IMixerUICallbacks*)(*(int*)((nint)link + 4));
    }

    /// <summary>
    /// Builds _Count copies of *_Val into block through InitStateVector and returns block so the
    /// call can be chained.
    /// </summary>
    internal static unsafe CppRuntime.ControlFlagBlock* FillStateVector(CppRuntime.ControlFlagBlock* block, uint _Count, EnableState.State* _Val)
    {
        InitStateVector(block, _Count, _Val);
        return block;
    }

    /// <summary>
    /// The reference holds a 32-bit address of a double; this returns that address without reading
    /// the double.
    /// </summary>
    internal static unsafe double* GetDataPointer(CppRuntime.DataReference* reference)
    {
        return (double*)(*(int*)reference);
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe CppRuntime.FrameSlot* GetFrameSlot(CppRuntime.FrameSlot* slot)
    {
        return slot;
    }

    /// <summary>
    /// Moves the stored address forward by 8 bytes, one double, and returns the same reference
    /// object. For example, a stored 0x1000 becomes 0x1008.
    /// </summary>
    internal static unsafe CppRuntime.DataReference* AdvanceDataReference(CppRuntime.DataReference* reference)
    {
        *(int*)reference = *(int*)reference + 8;
        return reference;
    }

    /// <summary>
    /// Reads the builder address kept at offset 4 of the form message.
    /// </summary>
    internal static unsafe MixerFront.CommonFormBuilder* GetFormBuilder(MixerFront.MixerMessaging.Form_MessageData* message)
    {
        return (MixerFront.CommonFormBuilder*)(*(int*)((nint)message + 4));
    }

    internal static unsafe MixerFront.MixerStripType.MixerStripType GetAddedStripType(MixerFront.MixerMessaging.Form_StripAdded_Data* message)
    {
        // Reads the int at offset 8 of the strip-added message and casts it to the strip type enum
        // without checking its range.
        return (MixerFront.MixerStripType.MixerStripType)(*(int*)((nint)message + 8));
    }

    /// <summary>
    /// SetComboSource and GetComboSource share offset 4 of the sources object, so a get returns the
    /// last pointer set.
    /// </summary>
    internal static unsafe void SetComboSource(MixerFront.CommonUIDataSources* sources, MixerFront.IComboSource* pSource)
    {
        *(int*)((nint)sources + 4) = (int)pSource;
    }

    internal static unsafe MixerFront.IComboSource* GetComboSource(MixerFront.CommonUIDataSources* sources)
    {
        return (MixerFront.IComboSource*)(*(int*)((nint)sources + 4));
    }

    /// <summary>
    /// The truck keeps a pointer to its text block at offset 8, and each strip tip setter writes the
    /// token at a fixed byte offset inside that block: four bytes for each ControlSack slot.
    /// </summary>
    internal static unsafe void SetUI2ButtonTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Fixed offset 28 into the text block at the truck's offset 8.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8) + 28);
        // The text and its length pass unchanged to SetTokenText with the shared string manager.
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetChannelTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 48 in the text block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8) + 48);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetChannelDownTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 56 in the text block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8) + 56);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetPanTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 4 in the text block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8) + 4);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetFaderTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 0, the first slot of the text block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8));
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetChannelUpTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 52 in the text block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8) + 52);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetSoundIDTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 16 in the text block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8) + 16);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetSoundIDButtonTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 20 in the text block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8) + 20);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetDeviceButtonTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 44 in the text block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8) + 44);
        SetTokenText(GetStringManager(), target, str, len);
    }

    /// <summary>
    /// Writes the tip for one of eight user-text slots, each 4 bytes apart starting at offset 72 of
    /// the text block.
    /// </summary>
    internal static unsafe void SetUserTextTip(MixerFront.CommonTooltipTruck* truck, int nSlot, char* str, uint len)
    {
        // Casting to uint also rejects negative slots, for example -1 becomes 0xFFFFFFFF.
        // Out-of-range slots are ignored with no error.
        if ((uint)nSlot <= 7u)
        {
            // For nSlot 2 the token address is block + 72 + 8 = block + 80, and slot 7 ends at
            // offset 103.
            MixerFront.StringToken* target = (MixerFront.StringToken*)(nSlot * 4 + *(int*)((nint)truck + 8) + 72);
            SetTokenText(GetStringManager(), target, str, len);
        }
    }

    /// <summary>
    /// Same as SetUserTextTip but for eight user-control slots starting at offset 104, so slot 7
    /// lands at offset 132.
    /// </summary>
    internal static unsafe void SetUserControlTip(MixerFront.CommonTooltipTruck* truck, int nSlot, char* str, uint len)
    {
        if ((uint)nSlot <= 7u)
        {
            MixerFront.StringToken* target = (MixerFront.StringToken*)(nSlot * 4 + *(int*)((nint)truck + 8) + 104);
            SetTokenText(GetStringManager(), target, str, len);
        }
    }

    internal static unsafe void SetDeviceTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 40 in the text block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8) + 40);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetTrimTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 8 in the text block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 8) + 8);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetUIButtonTip(MixerFront.CommonTooltipTruck* truck, int nSlot, char* str, uint len)
    {
        // Only four slots here (0 to 3, offsets 24 to 39), because offset 40 is the field that
        // SetDeviceTip writes.
        if ((uint)nSlot <= 3u)
        {
            // For nSlot 3 the address is block + 24 + 12 = block + 36.
            MixerFront.StringToken* target = (MixerFront.StringToken*)(nSlot * 4 + *(int*)((nint)truck + 8) + 24);
            SetTokenText(GetStringManager(), target, str, len);
        }
    }

    /// <summary>
    /// The toolbar toggles' tips live in a second block whose pointer is at offset 40 of the truck, not in
    /// the block at offset 8.
    /// </summary>
    internal static unsafe void SetStaffStripsTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 0 of the second block: five toggle tips follow at 4-byte steps, from staff strips
        // at 0 to the master strip at 16.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 40));
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetGroupStripsTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 4 of the second block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 40) + 4);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetVSTInstrumentStripsTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 8 of the second block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 40) + 8);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetVSTBusStripsTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 12 of the second block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 40) + 12);
        SetTokenText(GetStringManager(), target, str, len);
    }

    internal static unsafe void SetMasterStripTip(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        // Offset 16 of the second block.
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 40) + 16);
        SetTokenText(GetStringManager(), target, str, len);
    }

    /// <summary>
    /// The caption token is the first field of a block whose address is kept at offset 56 of the
    /// truck, separate from both tip blocks.
    /// </summary>
    internal static unsafe void SetFormCaption(MixerFront.CommonTooltipTruck* truck, char* str, uint len)
    {
        MixerFront.StringToken* target = (MixerFront.StringToken*)(*(int*)((nint)truck + 56));
        SetTokenText(GetStringManager(), target, str, len);
    }

    /// <summary>
    /// Allocates 96 bytes and builds them with InitCommonDataObject. If InitCommonDataObject throws, the memory is freed and the
    /// exception passes on. A null allocation returns null. factory is not used.
    /// </summary>
    internal static unsafe MixerFront.IStripData* CreateStripData(MixerFront.IBuilderFactory* factory)
    {
        MixerFront.CommonDataObject* memory = (MixerFront.CommonDataObject*)@new(96u);
        bool constructed = false;
        MixerFront.CommonDataObject* result;
        try
        {
            // A null allocation skips InitCommonDataObject; result is then null and constructed
            // still becomes true, so nothing is deleted.
            result = memory != null ? InitCommonDataObject(memory) : null;
            constructed = true;
        }
        finally
        {
            // constructed is still false only when InitCommonDataObject threw, so the raw memory is released here.
            if (!constructed)
            {
                delete((void*)memory);
            }
        }
        // The built object is handed out through its interface pointer type; the caller takes
        // ownership.
        return (MixerFront.IStripData*)result;
    }

    /// <summary>
    /// Same pattern as CreateStripData, with 68 bytes built by InitCommonTooltipTruck.
    /// </summary>
    internal static unsafe MixerFront.ITooltipTruck* CreateTooltipTruck(MixerFront.IBuilderFactory* factory)
    {
        MixerFront.CommonTooltipTruck* memory = (MixerFront.CommonTooltipTruck*)@new(68u);
        bool constructed = false;
        MixerFront.CommonTooltipTruck* result;
        try
        {
            result = memory != null ? InitCommonTooltipTruck(memory) : null;
            constructed = true;
        }
        finally
        {
            // Same cleanup rule as in CreateStripData: only a throwing InitCommonTooltipTruck
            // leaves constructed false.
            if (!constructed)
            {
                delete((void*)memory);
            }
        }
        return (MixerFront.ITooltipTruck*)result;
    }

    /// <summary>
    /// Zeroes the start, used-end and capacity-end fields without allocating, giving a table whose
    /// size and capacity both read as 0.
    /// </summary>
    internal static unsafe CppRuntime.HandleTable* InitHandleTable(CppRuntime.HandleTable* table)
    {
        *(int*)((nint)table + 4) = 0;
        *(int*)((nint)table + 8) = 0;
        *(int*)((nint)table + 12) = 0;
        return table;
    }

    /// <summary>
    /// Frees the slot buffer and resets all three fields to zero. The formatters the slots pointed
    /// to are not released here; only the array of pointers is freed.
    /// </summary>
    internal static unsafe void ClearHandleTable(CppRuntime.HandleTable* table)
    {
        uint storage = (uint)(*(int*)((nint)table + 4));
        if (storage != 0u)
        {
            delete((void*)storage);
        }
        *(int*)((nint)table + 4) = 0;
        *(int*)((nint)table + 8) = 0;
        *(int*)((nint)table + 12) = 0;
    }

    /// <summary>
    /// Forwards to the three-argument overload.
    /// </summary>
    internal static unsafe void ResizeHandleTable(CppRuntime.HandleTable* table, uint _Newsize)
    {
        // The third argument 0 is passed to ResizeHandleTable as the value for any new slots.
        ResizeHandleTable(table, _Newsize, null);
    }

    /// <summary>
    /// Size is the distance from start to used end in 4-byte slots; with start 0x1000 and used end
    /// 0x100C, it is 12 &gt;&gt; 2 = 3.
    /// </summary>
    internal static unsafe uint HandleTableSize(CppRuntime.HandleTable* table)
    {
        return (uint)(*(int*)((nint)table + 8) - *(int*)((nint)table + 4) >> 2);
    }

    /// <summary>
    /// Does nothing; the allocator reference holds no state to release.
    /// </summary>
    internal static unsafe void DestroyFormatterAllocatorRef(CppRuntime.TooltipFormatterAllocatorRef* allocatorRef)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AllocateHandleTable(CppRuntime.HandleTable* table, uint _Capacity)
    {
        *(int*)((nint)table + 4) = 0;
        *(int*)((nint)table + 8) = 0;
        *(int*)((nint)table + 12) = 0;
        // A zero capacity leaves the table empty and returns false without allocating.
        if (_Capacity == 0u)
        {
            return false;
        }
        // 1073741823 is 0x3FFFFFFF, the largest count whose byte size (count * 4) still fits in 32
        // bits; larger requests go to ThrowFormatterLengthError before any allocation.
        if (1073741823u < _Capacity)
        {
            ThrowFormatterLengthError();
        }
        // The table pointer itself is passed as the allocator; the allocator helpers here keep no
        // state of their own.
        MixerFront.ITooltipFormatter** storage = AllocateFormatters((CppRuntime.FormatterAllocator*)table, _Capacity);
        *(int*)((nint)table + 4) = (int)storage;
        *(int*)((nint)table + 8) = (int)storage;
        *(int*)((nint)table + 12) = (int)((int)_Capacity * 4 + (nint)storage);
        return true;
    }

    /// <summary>
    /// Same as ClearHandleTable: frees the buffer and zeroes the three fields, leaving the table
    /// safe to reuse or clear again.
    /// </summary>
    internal static unsafe void TidyHandleTable(CppRuntime.HandleTable* table)
    {
        uint storage = (uint)(*(int*)((nint)table + 4));
        if (storage != 0u)
        {
            delete((void*)storage);
        }
        *(int*)((nint)table + 4) = 0;
        *(int*)((nint)table + 8) = 0;
        *(int*)((nint)table + 12) = 0;
    }

    /// <summary>
    /// Returns allocatorRef unchanged; _Al is not stored.
    /// </summary>
    internal static unsafe CppRuntime.TooltipFormatterAllocatorRef* InitFormatterAllocatorRef(CppRuntime.TooltipFormatterAllocatorRef* allocatorRef, CppRuntime.FormatterAllocator* _Al)
    {
        return allocatorRef;
    }

    /// <summary>
    /// Does nothing; the formatter base holds no state to release.
    /// </summary>
    internal static unsafe void DestroyFormatterBase(CppRuntime.TooltipFormatterBase* formatterBase)
    {
    }

    /// <summary>
    /// Returns allocator unchanged; there is no state to build.
    /// </summary>
    internal static unsafe CppRuntime.FormatterAllocator* InitFormatterAllocator(CppRuntime.FormatterAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Writes the table's start address into result and returns result.
    /// </summary>
    internal static unsafe CppRuntime.TooltipFormatterPointer* HandleTableBegin(CppRuntime.HandleTable* table, CppRuntime.TooltipFormatterPointer* result)
    {
        *(int*)result = *(int*)((nint)table + 4);
        return result;
    }

    /// <summary>
    /// Writes the used-end address into result, one past the last used slot.
    /// </summary>
    internal static unsafe CppRuntime.TooltipFormatterPointer* HandleTableEnd(CppRuntime.HandleTable* table, CppRuntime.TooltipFormatterPointer* result)
    {
        *(int*)result = *(int*)((nint)table + 8);
        return result;
    }

    /// <summary>
    /// The same limit AllocateHandleTable checks before allocating.
    /// </summary>
    internal static unsafe uint HandleTableMaxSize(CppRuntime.HandleTable* table)
    {
        return 1073741823u;
    }

    /// <summary>
    /// Does nothing: the slots hold raw 32-bit pointer values, and the formatters they point to are
    /// not released by this range call.
    /// </summary>
    internal static unsafe void DestroyFormatterRange(CppRuntime.HandleTable* table, MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last)
    {
    }

    /// <summary>
    /// Returns formatterBase unchanged; allocator is not stored.
    /// </summary>
    internal static unsafe CppRuntime.TooltipFormatterBase* InitFormatterBase(CppRuntime.TooltipFormatterBase* formatterBase, CppRuntime.FormatterAllocator* allocator)
    {
        return formatterBase;
    }

    /// <summary>
    /// Frees the buffer with delete; allocator and count are not used.
    /// </summary>
    internal static unsafe void DeallocateFormatters(CppRuntime.FormatterAllocator* allocator, MixerFront.ITooltipFormatter** _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Capacity is measured from start to the capacity-end field, not to the used end. An
    /// unallocated table, with start 0, reports 0 without reading offset 12.
    /// </summary>
    internal static unsafe uint HandleTableCapacity(CppRuntime.HandleTable* table)
    {
        uint storage = (uint)(*(int*)((nint)table + 4));
        int capacity;
        if (storage == 0u)
        {
            capacity = 0;
        }
        else
        {
            // For start 0x2000 and capacity end 0x2014 the result is 20 >> 2 = 5 slots.
            capacity = *(int*)((nint)table + 12) - (int)storage >> 2;
        }
        return (uint)capacity;
    }

    /// <summary>
    /// Writes the one pointer value read from *_Val into _Count consecutive slots and returns the
    /// address just past the last slot written.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** FillFormatters(CppRuntime.HandleTable* table, MixerFront.ITooltipFormatter** _Ptr, uint _Count, MixerFront.ITooltipFormatter** _Val)
    {
        MixerFront.ITooltipFormatter** current = _Ptr;
        for (uint remaining = _Count; remaining > 0u; remaining--)
        {
            *(int*)current = *(int*)_Val;
            current = (MixerFront.ITooltipFormatter**)((nint)current + 4);
        }
        // The end address is computed directly: 3 slots from 0x1000 return 0x100C, and a count of
        // 0 returns _Ptr.
        return (MixerFront.ITooltipFormatter**)((int)(_Count * 4u) + (nint)_Ptr);
    }

    internal static unsafe uint FormatterAllocatorMaxSize(CppRuntime.FormatterAllocator* allocator)
    {
        // Same slot limit as HandleTableMaxSize.
        return 1073741823u;
    }

    /// <summary>
    /// Stores _Ptr as the pointer's 32-bit address and returns pointer for chaining.
    /// </summary>
    internal static unsafe CppRuntime.TooltipFormatterPointer* InitFormatterPointer(CppRuntime.TooltipFormatterPointer* pointer, MixerFront.ITooltipFormatter** _Ptr)
    {
        *(int*)pointer = (int)_Ptr;
        return pointer;
    }

    /// <summary>
    /// Moves the stored address by _Off slots of 4 bytes; _Off 3 adds 12, and a negative _Off moves
    /// it back.
    /// </summary>
    internal static unsafe CppRuntime.TooltipFormatterPointer* AdvanceFormatterPointer(CppRuntime.TooltipFormatterPointer* pointer, int _Off)
    {
        *(int*)pointer = *(int*)pointer + (_Off << 2);
        return pointer;
    }

    /// <summary>
    /// Equality here is plain address comparison of the two stored values.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorsDiffer(CppRuntime.ValueIterator* iterator, CppRuntime.ValueIterator* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// Stores _Ptr as the iterator's address.
    /// </summary>
    internal static unsafe CppRuntime.ValueIterator* InitValueIterator(CppRuntime.ValueIterator* iterator, MixerFront.ITooltipFormatter** _Ptr)
    {
        *(int*)iterator = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Same slot arithmetic as AdvanceFormatterPointer: _Off &lt;&lt; 2 bytes.
    /// </summary>
    internal static unsafe CppRuntime.ValueIterator* AdvanceValueIterator(CppRuntime.ValueIterator* iterator, int _Off)
    {
        *(int*)iterator = *(int*)iterator + (_Off << 2);
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorsEqual(CppRuntime.ValueIterator* iterator, CppRuntime.ValueIterator* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    /// <summary>
    /// Copies the slots of [_First, _Last) to _Dest with memmove_s, so overlapping ranges are
    /// handled, and returns _Dest plus the copied byte count.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** CopyFormatters(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Dest)
    {
        // The byte distance is shifted right by 2 to count 4-byte slots.
        int count = (int)((nint)_Last - (nint)_First >> 2);
        int bytes = count * 4;
        nint end = bytes + (nint)_Dest;
        // An empty range skips memmove_s but still returns _Dest.
        if (count > 0)
        {
            memmove_s((void*)_Dest, (uint)bytes, (void*)_First, (uint)bytes);
        }
        return (MixerFront.ITooltipFormatter**)end;
    }

    /// <summary>
    /// Does nothing; slots are raw pointer values with nothing to tear down.
    /// </summary>
    internal static unsafe void DestroyFormatters(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, CppRuntime.FormatterAllocator* _Al)
    {
    }

    /// <summary>
    /// Identical in effect to CopyFormatters: a move of raw pointer values is a byte copy, and the
    /// table and source slots are left untouched.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** MoveFormatters(CppRuntime.HandleTable* table, MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Ptr)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int bytes = (int)count * 4;
        nint end = bytes + (nint)_Ptr;
        if (count > 0u)
        {
            memmove_s((void*)_Ptr, (uint)bytes, (void*)_First, (uint)bytes);
        }
        return (MixerFront.ITooltipFormatter**)end;
    }

    /// <summary>
    /// Writes *_Val into every slot from _First up to, but not including, _Last; an empty range
    /// writes nothing.
    /// </summary>
    internal static unsafe void FillFormatterRange(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Val)
    {
        for (MixerFront.ITooltipFormatter** current = _First; current != _Last; current = (MixerFront.ITooltipFormatter**)((nint)current + 4))
        {
            *(int*)current = *(int*)_Val;
        }
    }

    /// <summary>
    /// Places the copied slots so they end at _Dest and returns where they start. For 3 slots and
    /// _Dest 0x2010 the copy lands at 0x2004 through 0x200F and 0x2004 is returned.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** CopyFormattersBackward(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Dest)
    {
        int count = (int)((nint)_Last - (nint)_First >> 2);
        int bytes = count * 4;
        MixerFront.ITooltipFormatter** start = (MixerFront.ITooltipFormatter**)((nint)_Dest - bytes);
        if (count > 0)
        {
            memmove_s((void*)start, (uint)bytes, (void*)_First, (uint)bytes);
        }
        return start;
    }

    /// <summary>
    /// Writes *_Val into _Count slots starting at _First; the allocator is not used and nothing is
    /// returned.
    /// </summary>
    internal static unsafe void FillFormattersN(MixerFront.ITooltipFormatter** _First, uint _Count, MixerFront.ITooltipFormatter** _Val, CppRuntime.FormatterAllocator* _Al)
    {
        MixerFront.ITooltipFormatter** current = _First;
        for (uint remaining = _Count; remaining > 0u; remaining--)
        {
            *(int*)current = *(int*)_Val;
            current = (MixerFront.ITooltipFormatter**)((nint)current + 4);
        }
    }

    /// <summary>
    /// The tag overloads only choose between helper variants; they carry no data and return the
    /// given tag or a default.
    /// </summary>
    internal static unsafe CppRuntime.random_access_iterator_tag* IteratorCategory(CppRuntime.random_access_iterator_tag* category, MixerFront.ITooltipFormatter*** first, MixerFront.ITooltipFormatter*** last)
    {
        return category;
    }

    internal static unsafe CppRuntime._Scalar_ptr_iterator_tag PointerCategory(MixerFront.ITooltipFormatter*** first, MixerFront.ITooltipFormatter*** dest)
    {
        return default(CppRuntime._Scalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Same copy as CopyFormatters; the three tag arguments are ignored.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** CopyFormattersTagged(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Dest, CppRuntime.random_access_iterator_tag category, CppRuntime._Scalar_ptr_iterator_tag pointerKind, CppRuntime._Range_checked_iterator_tag rangeCheck)
    {
        int count = (int)((nint)_Last - (nint)_First >> 2);
        int bytes = count * 4;
        nint end = bytes + (nint)_Dest;
        if (count > 0)
        {
            memmove_s((void*)_Dest, (uint)bytes, (void*)_First, (uint)bytes);
        }
        return (MixerFront.ITooltipFormatter**)end;
    }

    internal static unsafe void DestroyFormatters(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, CppRuntime.FormatterAllocator* _Al, CppRuntime._Scalar_ptr_iterator_tag pointerKind)
    {
    }

    /// <summary>
    /// Copies into slots that hold no values yet; for raw pointers this is the same memmove_s copy
    /// and end-address result as CopyFormatters.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** UninitializedCopyFormatters(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Dest, CppRuntime.FormatterAllocator* _Al)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int bytes = (int)count * 4;
        nint end = bytes + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s((void*)_Dest, (uint)bytes, (void*)_First, (uint)bytes);
        }
        return (MixerFront.ITooltipFormatter**)end;
    }

    /// <summary>
    /// Same fill as FillFormatterRange, advancing _First itself instead of a local.
    /// </summary>
    internal static unsafe void FillFormatterRangeRaw(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Val)
    {
        while (_First != _Last)
        {
            *(int*)_First = *(int*)_Val;
            _First = (MixerFront.ITooltipFormatter**)((nint)_First + 4);
        }
    }

    internal static unsafe CppRuntime._Undefined_move_tag MoveCategory(MixerFront.ITooltipFormatter*** iterator)
    {
        return default(CppRuntime._Undefined_move_tag);
    }

    /// <summary>
    /// Same result as CopyFormattersBackward: the slots end at _Dest and the start address is
    /// returned; the tags are ignored.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** MoveFormattersBackward(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Dest, CppRuntime.random_access_iterator_tag _First_dest_cat, CppRuntime._Undefined_move_tag moveKind, CppRuntime._Range_checked_iterator_tag rangeCheck)
    {
        int count = (int)((nint)_Last - (nint)_First >> 2);
        int bytes = count * 4;
        MixerFront.ITooltipFormatter** start = (MixerFront.ITooltipFormatter**)((nint)_Dest - bytes);
        if (count > 0)
        {
            memmove_s((void*)start, (uint)bytes, (void*)_First, (uint)bytes);
        }
        return start;
    }

    /// <summary>
    /// Writes *_Val into _Count fresh slots; allocator and tags are not used.
    /// </summary>
    internal static unsafe void UninitializedFillFormattersTagged(MixerFront.ITooltipFormatter** _First, uint _Count, MixerFront.ITooltipFormatter** _Val, CppRuntime.FormatterAllocator* allocator, CppRuntime._Scalar_ptr_iterator_tag pointerKind, CppRuntime._Range_checked_iterator_tag rangeCheck)
    {
        MixerFront.ITooltipFormatter** current = _First;
        for (uint remaining = _Count; remaining > 0u; remaining--)
        {
            *(int*)current = *(int*)_Val;
            current = (MixerFront.ITooltipFormatter**)((nint)current + 4);
        }
    }

    /// <summary>
    /// Same byte copy and end-address result as UninitializedCopyFormatters; the move tag changes
    /// nothing for pointer slots.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** UninitializedMoveFormatters(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Dest, CppRuntime.FormatterAllocator* _Al, CppRuntime._Undefined_move_tag moveKind, CppRuntime._Range_checked_iterator_tag rangeCheck)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int bytes = (int)count * 4;
        nint end = bytes + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s((void*)_Dest, (uint)bytes, (void*)_First, (uint)bytes);
        }
        return (MixerFront.ITooltipFormatter**)end;
    }

    /// <summary>
    /// Same as CopyFormattersBackward, with ignored tag arguments.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** CopyFormattersBackwardTagged(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Dest, CppRuntime.random_access_iterator_tag category, CppRuntime._Scalar_ptr_iterator_tag pointerKind, CppRuntime._Range_checked_iterator_tag rangeCheck)
    {
        int count = (int)((nint)_Last - (nint)_First >> 2);
        int bytes = count * 4;
        MixerFront.ITooltipFormatter** start = (MixerFront.ITooltipFormatter**)((nint)_Dest - bytes);
        if (count > 0)
        {
            memmove_s((void*)start, (uint)bytes, (void*)_First, (uint)bytes);
        }
        return start;
    }

    /// <summary>
    /// Count-based fill identical to FillFormattersN without the allocator argument.
    /// </summary>
    internal static unsafe void FillFormattersCount(MixerFront.ITooltipFormatter** _First, uint _Count, MixerFront.ITooltipFormatter** _Val)
    {
        MixerFront.ITooltipFormatter** current = _First;
        for (uint remaining = _Count; remaining > 0u; remaining--)
        {
            *(int*)current = *(int*)_Val;
            current = (MixerFront.ITooltipFormatter**)((nint)current + 4);
        }
    }

    /// <summary>
    /// Same byte copy and end-address result as UninitializedCopyFormatters.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** UninitializedCopyFormattersWithAllocator(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Dest, CppRuntime.FormatterAllocator* _Al)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int bytes = (int)count * 4;
        nint end = bytes + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s((void*)_Dest, (uint)bytes, (void*)_First, (uint)bytes);
        }
        return (MixerFront.ITooltipFormatter**)end;
    }

    internal static unsafe CppRuntime.random_access_iterator_tag* IteratorCategory(CppRuntime.random_access_iterator_tag* category, MixerFront.ITooltipFormatter*** iterator)
    {
        return category;
    }

    /// <summary>
    /// Count-based fill; the category and range-check tags are ignored.
    /// </summary>
    internal static unsafe void FillFormattersCountTagged(MixerFront.ITooltipFormatter** _First, uint _Count, MixerFront.ITooltipFormatter** _Val, CppRuntime.random_access_iterator_tag category, CppRuntime._Range_checked_iterator_tag rangeCheck)
    {
        MixerFront.ITooltipFormatter** current = _First;
        for (uint remaining = _Count; remaining > 0u; remaining--)
        {
            *(int*)current = *(int*)_Val;
            current = (MixerFront.ITooltipFormatter**)((nint)current + 4);
        }
    }

    /// <summary>
    /// Same byte copy and end-address result as UninitializedCopyFormatters; the tags are ignored.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter** UninitializedCopyFormattersTagged(MixerFront.ITooltipFormatter** _First, MixerFront.ITooltipFormatter** _Last, MixerFront.ITooltipFormatter** _Dest, CppRuntime.FormatterAllocator* allocator, CppRuntime._Scalar_ptr_iterator_tag pointerKind, CppRuntime._Range_checked_iterator_tag rangeCheck)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int bytes = (int)count * 4;
        nint end = bytes + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s((void*)_Dest, (uint)bytes, (void*)_First, (uint)bytes);
        }
        return (MixerFront.ITooltipFormatter**)end;
    }

    /// <summary>
    /// Decrements _Count and advances _First in place; a _Count of 0 writes nothing.
    /// </summary>
    internal static unsafe void FillFormattersChecked(MixerFront.ITooltipFormatter** _First, uint _Count, MixerFront.ITooltipFormatter** _Val, CppRuntime._Range_checked_iterator_tag rangeCheck)
    {
        while (_Count > 0u)
        {
            *(int*)_First = *(int*)_Val;
            _Count = _Count - 1u;
            _First = (MixerFront.ITooltipFormatter**)((nint)_First + 4);
        }
    }

    /// <summary>
    /// pSource is not used; the message goes to the broadcaster embedded at offset 20 of the hub,
    /// and its result is returned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ForwardHubMessage(MixerFront.MixerMessaging.MessageHub* hub, MixerFront.MixerMessaging.MessageType type, MixerFront.MixerMessaging.Broadcaster* pSource, MixerFront.MixerMessaging.MessageData* pData)
    {
        return Broadcast((MixerFront.MixerMessaging.Broadcaster*)((nint)hub + 20), type, pData);
    }

    /// <summary>
    /// Same forwarding as ForwardHubMessage, through the broadcaster at offset 20 of the swimmer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ForwardSwimmerMessage(MixerFront.MixerMessaging.HubSwimmer* swimmer, MixerFront.MixerMessaging.MessageType type, MixerFront.MixerMessaging.MessageData* pData)
    {
        return Broadcast((MixerFront.MixerMessaging.Broadcaster*)((nint)swimmer + 20), type, pData);
    }

    /// <summary>
    /// The observer vector uses the same three-address layout as the handle table; this writes its
    /// start address into result.
    /// </summary>
    internal static unsafe CppRuntime.ObserverPointer* ObserverBufferBegin(CppRuntime.ObserverVector* buffer, CppRuntime.ObserverPointer* result)
    {
        *(int*)result = *(int*)((nint)buffer + 4);
        return result;
    }

    /// <summary>
    /// Writes the used-end address, one past the last observer.
    /// </summary>
    internal static unsafe CppRuntime.ObserverPointer* ObserverBufferEnd(CppRuntime.ObserverVector* buffer, CppRuntime.ObserverPointer* result)
    {
        *(int*)result = *(int*)((nint)buffer + 8);
        return result;
    }

    /// <summary>
    /// Observer count in 4-byte slots, the same arithmetic as HandleTableSize.
    /// </summary>
    internal static unsafe uint ObserverBufferSize(CppRuntime.ObserverVector* buffer)
    {
        return (uint)(*(int*)((nint)buffer + 8) - *(int*)((nint)buffer + 4) >> 2);
    }

    /// <summary>
    /// Returns the raw start of the observer array, which is 0 for a vector that never allocated.
    /// </summary>
    internal static unsafe MixerFront.MixerMessaging.Observer** ObserverBufferData(CppRuntime.ObserverVector* buffer)
    {
        return (MixerFront.MixerMessaging.Observer**)(*(int*)((nint)buffer + 4));
    }

    /// <summary>
    /// Writes the address at offset 4 of the list into result.
    /// </summary>
    internal static unsafe CppRuntime.BroadcasterPointer* BroadcasterListBegin(CppRuntime.ObserverListIterators* list, CppRuntime.BroadcasterPointer* result)
    {
        *(int*)result = *(int*)((nint)list + 4);
        return result;
    }

    /// <summary>
    /// Writes the address at offset 8 of the list into result.
    /// </summary>
    internal static unsafe CppRuntime.BroadcasterPointer* BroadcasterListEnd(CppRuntime.ObserverListIterators* list, CppRuntime.BroadcasterPointer* result)
    {
        *(int*)result = *(int*)((nint)list + 8);
        return result;
    }

    /// <summary>
    /// Reads the iterator's stored address as a pointer to a broadcaster slot; the slot itself is
    /// not read.
    /// </summary>
    internal static unsafe MixerFront.MixerMessaging.Broadcaster** DereferenceBroadcaster(CppRuntime.BroadcasterPointer* pointer)
    {
        return (MixerFront.MixerMessaging.Broadcaster**)(*(int*)pointer);
    }

    /// <summary>
    /// The A and B iterator overloads compare only their stored 32-bit addresses.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool BroadcasterIteratorsEqual(CppRuntime.BroadcasterIteratorA* iterator, CppRuntime.BroadcasterIteratorA* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool BroadcasterIteratorsDiffer(CppRuntime.BroadcasterIteratorA* iterator, CppRuntime.BroadcasterIteratorA* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// Reads the iterator's stored address as a pointer to an observer slot.
    /// </summary>
    internal static unsafe MixerFront.MixerMessaging.Observer** DereferenceObserver(CppRuntime.ObserverPointer* pointer)
    {
        return (MixerFront.MixerMessaging.Observer**)(*(int*)pointer);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool BroadcasterIteratorsEqual(CppRuntime.BroadcasterIteratorB* iterator, CppRuntime.BroadcasterIteratorB* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool BroadcasterIteratorsDiffer(CppRuntime.BroadcasterIteratorB* iterator, CppRuntime.BroadcasterIteratorB* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// Same rule as HandleTableCapacity: a zero start reports 0, otherwise the capacity-end minus
    /// start in 4-byte slots.
    /// </summary>
    internal static unsafe uint ObserverBufferCapacity(CppRuntime.ObserverVector* buffer)
    {
        uint storage = (uint)(*(int*)((nint)buffer + 4));
        int capacity;
        if (storage == 0u)
        {
            capacity = 0;
        }
        else
        {
            capacity = *(int*)((nint)buffer + 12) - (int)storage >> 2;
        }
        return (uint)capacity;
    }

    /// <summary>
    /// Same fill as FillFormatters, for observer slots; buffer is not used. It returns _Ptr +
    /// _Count * 4, for example 2 slots from 0x3000 return 0x3008.
    /// </summary>
    internal static unsafe MixerFront.MixerMessaging.Observer** FillObservers(CppRuntime.ObserverVector* buffer, MixerFront.MixerMessaging.Observer** _Ptr, uint _Count, MixerFront.MixerMessaging.Observer** _Val)
    {
        MixerFront.MixerMessaging.Observer** current = _Ptr;
        for (uint remaining = _Count; remaining > 0u; remaining--)
        {
            *(int*)current = *(int*)_Val;
            current = (MixerFront.MixerMessaging.Observer**)((nint)current + 4);
        }
        return (MixerFront.MixerMessaging.Observer**)((int)(_Count * 4u) + (nint)_Ptr);
    }
}
