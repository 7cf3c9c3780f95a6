/*
 * Provides unsafe helpers over 32-bit raw layouts in which every pointer is read and written as a
 * 4-byte int. Copy and fill primitives move arrays of 4-byte ints and strip pointers with
 * memmove_s, either forward to a start address or backward to an end address. A CommonDataObject
 * keeps its strings as tokens guarded by presence bits in the word at +4: the setters raise a bit
 * and store through SetTokenText, and the getters read through CopyTokenText and then test the
 * bit. The vectors here share one layout, with first at +4, last at +8 and end of storage at +12.
 * A vector of 16-byte EnableState records is allocated by ReserveElements and assigned through
 * AssignStateVector. DestroyElementRangeTagged releases each record's inner block of 4-byte states
 * before FreeAndReset or ClearAndFree deletes the array.
 */
using System;
using CppRuntime;
using MixerFront;

internal partial class Module1
{
    /// <summary>
    /// Returns an empty tag value; the iterator argument is not read and only selects this
    /// overload.
    /// </summary>
    internal static unsafe _Undefined_move_tag MakeUndefinedMoveTag(int** iterator)
    {
        return default(_Undefined_move_tag);
    }

    /// <summary>
    /// Copies the ints in [_First, _Last) so that the block ends just before _Dest, and returns the
    /// new start. The count is the byte distance shifted right by 2, since each int is 4 bytes; a
    /// 12-byte span gives count 3 and target = _Dest - 12. memmove_s is used, so source and target
    /// may overlap.
    /// </summary>
    internal static unsafe int* CopyIntsBackward(int* _First, int* _Last, int* _Dest, random_access_iterator_tag _First_dest_cat, _Undefined_move_tag moveTag, _Range_checked_iterator_tag checkedTag)
    {
        int count = (int)((nint)_Last - (nint)_First >> 2);
        int byteCount = count * 4;
        int* target = (int*)((nint)_Dest - byteCount);
        // An empty range skips the call, and the result is then _Dest itself.
        if (count > 0)
        {
            memmove_s((void*)target, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return target;
    }

    /// <summary>
    /// Writes the pointer held at *_Val into _Count consecutive 4-byte slots starting at _First.
    /// The value is reread through _Val on every pass, and a zero count writes nothing.
    /// </summary>
    internal static unsafe void FillStripPointers(IMixerStrip** _First, uint _Count, IMixerStrip** _Val)
    {
        IMixerStrip** slot = _First;
        uint remaining = _Count;
        if (0u < _Count)
        {
            do
            {
                *(int*)slot = *(int*)_Val;
                remaining = remaining - 1u;
                // Slots are stepped by 4 bytes, the pointer width this layout assumes throughout.
                slot = (IMixerStrip**)((nint)slot + 4);
            } while (remaining > 0u);
        }
    }

    /// <summary>
    /// Copies the block so that it starts at _Dest and returns one past its last slot; three
    /// pointers written to _Dest give _Dest + 12. The allocator and the tags are not read, and an
    /// empty range returns _Dest.
    /// </summary>
    internal static unsafe CommonMixerStrip** MoveCommonStripsToEnd(CommonMixerStrip** _First, CommonMixerStrip** _Last, CommonMixerStrip** _Dest, CommonStripAllocator* _Al, _Undefined_move_tag moveTag, _Range_checked_iterator_tag checkedTag)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int byteCount = (int)count * 4;
        nint end = byteCount + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s((void*)_Dest, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return (CommonMixerStrip**)end;
    }

    /// <summary>
    /// Uses the same backward scheme as CopyIntsBackward for strip pointers: the block ends at
    /// _Dest and the returned pointer is its first slot.
    /// </summary>
    internal static unsafe CommonMixerStrip** CopyCommonStripsBackward(CommonMixerStrip** _First, CommonMixerStrip** _Last, CommonMixerStrip** _Dest, random_access_iterator_tag destCategory, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
    {
        int count = (int)((nint)_Last - (nint)_First >> 2);
        int byteCount = count * 4;
        CommonMixerStrip** target = (CommonMixerStrip**)((nint)_Dest - byteCount);
        if (count > 0)
        {
            memmove_s((void*)target, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return target;
    }

    /// <summary>
    /// Fills slots of a CommonMixerStrip pointer array, with the same loop and zero-count behaviour
    /// as FillStripPointers.
    /// </summary>
    internal static unsafe void FillCommonStripPointers(CommonMixerStrip** _First, uint _Count, CommonMixerStrip** _Val)
    {
        CommonMixerStrip** slot = _First;
        uint remaining = _Count;
        if (0u < _Count)
        {
            do
            {
                *(int*)slot = *(int*)_Val;
                remaining = remaining - 1u;
                slot = (CommonMixerStrip**)((nint)slot + 4);
            } while (remaining > 0u);
        }
    }

    /// <summary>
    /// Fills _Count ints from *_Val. The do-while runs only after the count check, so zero leaves
    /// memory untouched.
    /// </summary>
    internal static unsafe void FillInts(int* _First, uint _Count, int* _Val)
    {
        int* slot = _First;
        uint remaining = _Count;
        if (0u < _Count)
        {
            do
            {
                *slot = *_Val;
                remaining = remaining - 1u;
                slot = (int*)((nint)slot + 4);
            } while (remaining > 0u);
        }
    }

    /// <summary>
    /// Copies IMixerStrip pointers backward and returns the start of the copied block within the
    /// area that ends at _Dest.
    /// </summary>
    internal static unsafe IMixerStrip** CopyStripsBackward(IMixerStrip** _First, IMixerStrip** _Last, IMixerStrip** _Dest, random_access_iterator_tag destCategory, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
    {
        int count = (int)((nint)_Last - (nint)_First >> 2);
        int byteCount = count * 4;
        IMixerStrip** target = (IMixerStrip**)((nint)_Dest - byteCount);
        if (count > 0)
        {
            memmove_s((void*)target, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return target;
    }

    /// <summary>
    /// Copies ints forward and returns _Dest advanced by the copied byte count; the allocator
    /// argument is not read.
    /// </summary>
    internal static unsafe int* CopyIntsForward(int* _First, int* _Last, int* _Dest, IntAllocator* _Al, _Undefined_move_tag moveTag, _Range_checked_iterator_tag checkedTag)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int byteCount = (int)count * 4;
        nint end = byteCount + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s((void*)_Dest, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return (int*)end;
    }

    /// <summary>
    /// Uses the same arithmetic as CopyIntsBackward; only the tag parameters differ, and they just
    /// select this overload.
    /// </summary>
    internal static unsafe int* CopyIntsBackwardChecked(int* _First, int* _Last, int* _Dest, random_access_iterator_tag destCategory, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
    {
        int count = (int)((nint)_Last - (nint)_First >> 2);
        int byteCount = count * 4;
        int* target = (int*)((nint)_Dest - byteCount);
        if (count > 0)
        {
            memmove_s((void*)target, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return target;
    }

    /// <summary>
    /// Returns the tag pointer it was given; the iterator argument is not read.
    /// </summary>
    internal static unsafe random_access_iterator_tag* PassThroughIteratorTag(random_access_iterator_tag* tag, IMixerStrip*** iterator)
    {
        return tag;
    }

    /// <summary>
    /// Tagged variant of FillStripPointers with the same 4-byte stepping; category and checkedTag
    /// are not read.
    /// </summary>
    internal static unsafe void FillStripRange(IMixerStrip** _First, uint _Count, IMixerStrip** _Val, random_access_iterator_tag category, _Range_checked_iterator_tag checkedTag)
    {
        IMixerStrip** slot = _First;
        uint remaining = _Count;
        if (0u < _Count)
        {
            do
            {
                *(int*)slot = *(int*)_Val;
                remaining = remaining - 1u;
                slot = (IMixerStrip**)((nint)slot + 4);
            } while (remaining > 0u);
        }
    }

    /// <summary>
    /// Copies forward like MoveCommonStripsToEnd but without tags, returning one past the last
    /// written slot.
    /// </summary>
    internal static unsafe CommonMixerStrip** MoveCommonStripsForward(CommonMixerStrip** _First, CommonMixerStrip** _Last, CommonMixerStrip** _Dest, CommonStripAllocator* _Al)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int byteCount = (int)count * 4;
        nint end = byteCount + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s((void*)_Dest, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return (CommonMixerStrip**)end;
    }

    internal static unsafe random_access_iterator_tag* PassThroughCommonIteratorTag(random_access_iterator_tag* tag, CommonMixerStrip*** iterator)
    {
        return tag;
    }

    /// <summary>
    /// Tagged fill for CommonMixerStrip pointer slots; the extra tag arguments are not read.
    /// </summary>
    internal static unsafe void FillCommonStripRange(CommonMixerStrip** _First, uint _Count, CommonMixerStrip** _Val, random_access_iterator_tag category, _Range_checked_iterator_tag checkedTag)
    {
        CommonMixerStrip** slot = _First;
        uint remaining = _Count;
        if (0u < _Count)
        {
            do
            {
                *(int*)slot = *(int*)_Val;
                remaining = remaining - 1u;
                slot = (CommonMixerStrip**)((nint)slot + 4);
            } while (remaining > 0u);
        }
    }

    internal static unsafe random_access_iterator_tag* PassThroughIntIteratorTag(random_access_iterator_tag* tag, int** iterator)
    {
        return tag;
    }

    /// <summary>
    /// Tagged variant of FillInts; writes *_Val into each of _Count ints and does nothing for a
    /// zero count.
    /// </summary>
    internal static unsafe void FillIntRange(int* _First, uint _Count, int* _Val, random_access_iterator_tag category, _Range_checked_iterator_tag checkedTag)
    {
        int* slot = _First;
        uint remaining = _Count;
        if (0u < _Count)
        {
            do
            {
                *slot = *_Val;
                remaining = remaining - 1u;
                slot = (int*)((nint)slot + 4);
            } while (remaining > 0u);
        }
    }

    /// <summary>
    /// Copies ints forward and returns the end of the written block, so a 5-int range returns _Dest
    /// + 20.
    /// </summary>
    internal static unsafe int* CopyIntsToEnd(int* _First, int* _Last, int* _Dest, IntAllocator* _Al)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int byteCount = (int)count * 4;
        nint end = byteCount + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s((void*)_Dest, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return (int*)end;
    }

    /// <summary>
    /// Uses the parameters themselves as cursor and counter; being passed by value, the caller's
    /// variables are not changed.
    /// </summary>
    internal static unsafe void FillStripSlots(IMixerStrip** _First, uint _Count, IMixerStrip** _Val, _Range_checked_iterator_tag checkedTag)
    {
        if (0u < _Count)
        {
            do
            {
                *(int*)_First = *(int*)_Val;
                _Count = _Count - 1u;
                _First = (IMixerStrip**)((nint)_First + 4);
            } while (_Count > 0u);
        }
    }

    /// <summary>
    /// Forward pointer copy that returns one past the last written slot; allocator and tags are
    /// ignored.
    /// </summary>
    internal static unsafe CommonMixerStrip** CopyCommonStripsRange(CommonMixerStrip** _First, CommonMixerStrip** _Last, CommonMixerStrip** _Dest, CommonStripAllocator* allocator, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int byteCount = (int)count * 4;
        nint end = byteCount + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s((void*)_Dest, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return (CommonMixerStrip**)end;
    }

    /// <summary>
    /// Fills CommonMixerStrip slots with the same counting-down loop as FillStripSlots.
    /// </summary>
    internal static unsafe void FillCommonStripSlots(CommonMixerStrip** _First, uint _Count, CommonMixerStrip** _Val, _Range_checked_iterator_tag checkedTag)
    {
        if (0u < _Count)
        {
            do
            {
                *(int*)_First = *(int*)_Val;
                _Count = _Count - 1u;
                _First = (CommonMixerStrip**)((nint)_First + 4);
            } while (_Count > 0u);
        }
    }

    /// <summary>
    /// Fills ints by advancing _First and decrementing _Count in place until the count reaches
    /// zero.
    /// </summary>
    internal static unsafe void FillIntSlots(int* _First, uint _Count, int* _Val, _Range_checked_iterator_tag checkedTag)
    {
        if (0u < _Count)
        {
            do
            {
                *_First = *_Val;
                _Count = _Count - 1u;
                _First = (int*)((nint)_First + 4);
            } while (_Count > 0u);
        }
    }

    /// <summary>
    /// Copies ints forward with memmove_s and returns _Dest plus the byte count; empty ranges
    /// return _Dest.
    /// </summary>
    internal static unsafe int* CopyIntsRange(int* _First, int* _Last, int* _Dest, IntAllocator* allocator, _Scalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
    {
        uint count = (uint)((nint)_Last - (nint)_First >> 2);
        int byteCount = (int)count * 4;
        nint end = byteCount + (nint)_Dest;
        if (count > 0u)
        {
            memmove_s((void*)_Dest, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return (int*)end;
    }

    //
    //============================================
    //  CommonDataObject: flags at +4, tokens at +8..+20, levels at +24..+40,
    //  custom fader values at +56, per-row settings at +88 and +92
    //
    internal static unsafe void InitializeDefaults(CommonDataObject* data)
    {
        *(int*)((nint)data + 92) = 2;
        *(int*)((nint)data + 88) = 1;
        *(double*)((nint)data + 24) = 0.5;
        *(double*)((nint)data + 32) = 0.75;
        *(double*)((nint)data + 40) = 0.75;
    }

    /// <summary>
    /// Sets presence bit 1 before storing the text, so the flag is raised even when the store
    /// through SetTokenText leaves the token unchanged; TryGetName needs both the bit and a successful read.
    /// </summary>
    internal static unsafe void SetNameString(CommonDataObject* data, char* str, uint len)
    {
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) | 1;
        SetTokenText(GetStringManager(), (StringToken*)((nint)data + 8), str, len);
    }

    /// <summary>
    /// Bit 2 marks the title token at +12; TryGetTitle reports true only when this bit is set and
    /// the read succeeds.
    /// </summary>
    internal static unsafe void SetTitleString(CommonDataObject* data, char* str, uint len)
    {
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) | 2;
        SetTokenText(GetStringManager(), (StringToken*)((nint)data + 12), str, len);
    }

    /// <summary>
    /// Bit 128 marks the description token at +16; the bit is raised before the text is stored, as
    /// in the other setters.
    /// </summary>
    internal static unsafe void SetDescriptionString(CommonDataObject* data, char* str, uint len)
    {
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) | 128;
        SetTokenText(GetStringManager(), (StringToken*)((nint)data + 16), str, len);
    }

    /// <summary>
    /// Bit 256 marks the tooltip token at +20.
    /// </summary>
    internal static unsafe void SetTooltipString(CommonDataObject* data, char* str, uint len)
    {
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) | 256;
        SetTokenText(GetStringManager(), (StringToken*)((nint)data + 20), str, len);
    }

    /// <summary>
    /// Slot n uses bit 512 &lt;&lt; n, so slot 0 is 512 and slot 3 is 4096. The token is located
    /// through GetSlotStringRef rather than a fixed offset, and the bit is set before the text is
    /// stored.
    /// </summary>
    internal static unsafe void SetSlotString(CommonDataObject* data, int nSlot, char* str, uint len)
    {
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) | 512 << nSlot;
        SetTokenText(GetStringManager(), GetSlotStringRef(data, nSlot), str, len);
    }

    /// <summary>
    /// CopyTokenText runs before the flag test, so the output buffer and length may be written even when the
    /// result is false. A true result needs both presence bit 1 and a successful read.
    /// </summary>
    internal static unsafe bool TryGetName(CommonDataObject* data, char* str, uint* len)
    {
        bool found = CopyTokenText(GetStringManager(), (StringToken*)((nint)data + 8), str, len);
        return (*(int*)((nint)data + 4) & 1) != 0 && found;
    }

    /// <summary>
    /// Follows the same read-then-test order as TryGetName, using bit 2 and the token at +12.
    /// </summary>
    internal static unsafe bool TryGetTitle(CommonDataObject* data, char* str, uint* len)
    {
        bool found = CopyTokenText(GetStringManager(), (StringToken*)((nint)data + 12), str, len);
        return (*(int*)((nint)data + 4) & 2) != 0 && found;
    }

    /// <summary>
    /// Reads the description token at +16 and requires bit 128 as well as a successful copy.
    /// </summary>
    internal static unsafe bool TryGetDescription(CommonDataObject* data, char* str, uint* len)
    {
        bool found = CopyTokenText(GetStringManager(), (StringToken*)((nint)data + 16), str, len);
        return (*(int*)((nint)data + 4) & 128) != 0 && found;
    }

    /// <summary>
    /// Reads the tooltip token at +20 and requires bit 256 as well as a successful copy.
    /// </summary>
    internal static unsafe bool TryGetTooltip(CommonDataObject* data, char* str, uint* len)
    {
        bool found = CopyTokenText(GetStringManager(), (StringToken*)((nint)data + 20), str, len);
        return (*(int*)((nint)data + 4) & 256) != 0 && found;
    }

    /// <summary>
    /// Tests bit 512 &lt;&lt; nSlot, matching SetSlotString and SetSlotToken; slot 2, for example,
    /// needs bit 2048.
    /// </summary>
    internal static unsafe bool TryGetSlotString(CommonDataObject* data, int nSlot, char* str, uint* len)
    {
        bool found = CopyTokenText(GetStringManager(), GetSlotStringRef(data, nSlot), str, len);
        return (512 << nSlot & *(int*)((nint)data + 4)) != 0 && found;
    }

    /// <summary>
    /// The token is always copied out, even when the slot was never set. The result tests the
    /// presence bit, the sign bit too for slot 22 (bit 31).
    /// </summary>
    internal static unsafe bool TryGetSlotToken(CommonDataObject* data, int nSlot, StringToken* token)
    {
        AssignStringToken(token, GetSlotStringRef(data, nSlot));
        return (512 << nSlot & *(int*)((nint)data + 4)) != 0;
    }

    /// <summary>
    /// Stores the token before raising the slot bit, the reverse of SetSlotString's order; both
    /// leave the bit set afterwards.
    /// </summary>
    internal static unsafe void SetSlotToken(CommonDataObject* data, int nSlot, StringToken* token)
    {
        AssignStringToken(GetSlotStringRef(data, nSlot), token);
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) | 512 << nSlot;
    }

    /// <summary>
    /// Returns a pointer to slot nSlot of the double vector at +56, first growing it with zeros
    /// when the slot lies past the end. The count is (last - first) &gt;&gt; 3 because each value
    /// is 8 bytes. Example: 2 values and nSlot 4 resize to 5 values and return first + 32.
    /// </summary>
    internal static unsafe double* GetSlotValueRef(CommonDataObject* data, int nSlot)
    {
        DoubleVector* values = (DoubleVector*)((nint)data + 56);
        if ((*(int*)((nint)values + 8) - *(int*)((nint)values + 4) >> 3) <= nSlot)
        {
            ResizeDoubles(values, (uint)(nSlot + 1), 0d);
        }
        // A negative slot maps to index 0. The first pointer is reread from +60, the vector's
        // first field, after any resize, so it reflects the storage as it stands then.
        int index = nSlot < 0 ? 0 : nSlot;
        return (double*)(index * 8 + *(int*)((nint)data + 60));
    }

    /// <summary>
    /// Delegates to the three-argument overload, passing 0 as the fill value.
    /// </summary>
    internal static unsafe void ResizeDoubles(DoubleVector* vector, uint _Newsize)
    {
        ResizeDoubles(vector, _Newsize, 0d);
    }

    /// <summary>
    /// Indexes 8-byte elements from the first pointer at +4 without a bounds test, so _Pos must
    /// stay below the count.
    /// </summary>
    internal static unsafe double* GetDoubleAt(DoubleVector* vector, uint _Pos)
    {
        return (double*)((int)(_Pos * 8u) + *(int*)((nint)vector + 4));
    }

    /// <summary>
    /// Tokens occupy 4 bytes each, so position 3 is first + 12; no bounds test is made.
    /// </summary>
    internal static unsafe StringToken* GetStringTokenAt(StringTokenVector* vector, uint _Pos)
    {
        return (StringToken*)((int)(_Pos * 4u) + *(int*)((nint)vector + 4));
    }

    /// <summary>
    /// Treats the record and its source as ControlFlagBlocks, since they share the first/last/end
    /// layout, and returns the target so calls can be chained.
    /// </summary>
    internal static unsafe EnableState* AssignStateRecord(EnableState* state, EnableState* rhs)
    {
        AssignStateVector((ControlFlagBlock*)state, (ControlFlagBlock*)rhs);
        return state;
    }

    /// <summary>
    /// Counterpart of SetNameString that takes an existing token; the token is assigned before bit
    /// 1 is raised.
    /// </summary>
    internal static unsafe void SetNameToken(CommonDataObject* data, StringToken* token)
    {
        AssignStringToken((StringToken*)((nint)data + 8), token);
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) | 1;
    }

    /// <summary>
    /// Reads the callback pointer kept as a 32-bit value at +48 in the strip; no null check is
    /// made.
    /// </summary>
    internal static unsafe IMixerUICallbacks* GetUICallbacks(CommonMixerStrip* strip)
    {
        return (IMixerUICallbacks*)(*(int*)((nint)strip + 48));
    }

    /// <summary>
    /// Reads the form builder pointer stored at +56 in the same way.
    /// </summary>
    internal static unsafe CommonFormBuilder* GetFormBuilder(CommonMixerStrip* strip)
    {
        return (CommonFormBuilder*)(*(int*)((nint)strip + 56));
    }

    internal static unsafe ITooltipTruck* PassThroughTooltipTruck(ITooltipTruck* truck, ITooltipTruck* other)
    {
        return truck;
    }

    /// <summary>
    /// The hub swimmer is embedded at +4 in the strip, so its address is passed rather than a
    /// stored pointer; the message carries no payload.
    /// </summary>
    internal static unsafe void NotifyHub(CommonMixerStrip* strip)
    {
        ForwardSwimmerMessage((MixerFront.MixerMessaging.HubSwimmer*)((nint)strip + 4), MixerFront.MixerMessaging.MessageType.StripChanged, null);
    }

    internal static unsafe void ApplyUISettings(CommonMixerStripNamedWithFader* strip, UISettings* pUI)
    {
    }

    //
    //============================================
    //  vector layout: first at +4, last at +8, end of storage at +12
    //
    internal static unsafe ControlFlagBlock* AssignStateVector(ControlFlagBlock* vector, ControlFlagBlock* _Right)
    {
        // Self-assignment returns at once, which also keeps the reallocating branch from deleting
        // the very block it would copy from.
        if ((nint)vector != (nint)_Right)
        {
            int rightLast = *(int*)((nint)_Right + 8);
            int rightFirst = *(int*)((nint)_Right + 4);
            // Counts are byte spans shifted right by 2 because each state is 4 bytes.
            int newCount = rightLast - rightFirst >> 2;
            // An empty source clears the target through ClearStates instead of copying.
            if (newCount == 0)
            {
                ClearStates(vector);
            }
            else
            {
                int myFirst = *(int*)((nint)vector + 4);
                int myCount = *(int*)((nint)vector + 8) - myFirst >> 2;
                // When the new data fits within the live records, it is copied over them and last
                // becomes first + newCount * 4; 5 live records and 3 new leave last at first + 12.
                if ((uint)newCount <= (uint)myCount)
                {
                    CopyStates((EnableState.State*)rightFirst, (EnableState.State*)rightLast, (EnableState.State*)myFirst);
                    *(int*)((nint)vector + 8) = (*(int*)((nint)_Right + 8) - *(int*)((nint)_Right + 4) >> 2) * 4 + *(int*)((nint)vector + 4);
                }
                else
                {
                    // A null first means there is no storage, so capacity is taken as 0 and the
                    // reallocating branch runs.
                    int capacity = myFirst == 0 ? 0 : *(int*)((nint)vector + 12) - myFirst >> 2;
                    if ((uint)newCount <= (uint)capacity)
                    {
                        int sourceFirst = *(int*)((nint)_Right + 4);
                        // Splits the source at the old count. The first part overwrites live
                        // records; UninitializedCopyStates constructs the rest past the old last. Example: myCount 2,
                        // newCount 5, capacity 8 copies 2 and constructs 3.
                        EnableState.State* sourceMiddle = (EnableState.State*)(myCount * 4 + sourceFirst);
                        CopyStates((EnableState.State*)sourceFirst, sourceMiddle, (EnableState.State*)myFirst);
                        *(int*)((nint)vector + 8) = (int)UninitializedCopyStates(vector, sourceMiddle, (EnableState.State*)(*(int*)((nint)_Right + 8)), (EnableState.State*)(*(int*)((nint)vector + 8)));
                    }
                    else
                    {
                        // The old block is freed before BuyStates allocates; if BuyStates fails, last is not
                        // updated.
                        if (myFirst != 0)
                        {
                            delete((void*)myFirst);
                        }
                        // The size is recomputed from the source, which the delete above leaves
                        // untouched because self-assignment was excluded.
                        uint required = (uint)(*(int*)((nint)_Right + 8) - *(int*)((nint)_Right + 4) >> 2);
                        if (BuyStates(vector, required))
                        {
                            *(int*)((nint)vector + 8) = (int)UninitializedCopyStates(vector, (EnableState.State*)(*(int*)((nint)_Right + 4)), (EnableState.State*)(*(int*)((nint)_Right + 8)), (EnableState.State*)(*(int*)((nint)vector + 4)));
                        }
                    }
                }
            }
        }
        return vector;
    }

    /// <summary>
    /// Zeroes first, last and end without releasing anything; any block the fields held is left to
    /// whoever else holds it.
    /// </summary>
    internal static unsafe ElementVector* ResetVectorFields(ElementVector* vector)
    {
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        *(int*)((nint)vector + 12) = 0;
        return vector;
    }

    /// <summary>
    /// Destroys each 16-byte record, freeing its inner state block, then deletes the array and
    /// zeroes the three fields. With a null first only the zeroing runs.
    /// </summary>
    internal static unsafe void FreeAndReset(ElementVector* vector)
    {
        uint first = (uint)(*(int*)((nint)vector + 4));
        if (first != 0u)
        {
            DestroyElementRangeTagged((EnableState*)first, (EnableState*)(*(int*)((nint)vector + 8)), (EnableStateAllocator*)vector, default(_Nonscalar_ptr_iterator_tag));
            // first is reread from +4; DestroyElementRangeTagged changes only the records inside
            // the block, not the vector's own fields.
            delete((void*)(*(int*)((nint)vector + 4)));
        }
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        *(int*)((nint)vector + 12) = 0;
    }

    internal static unsafe ElementIterator* GetBeginIterator(ElementVector* vector, ElementIterator* iterator)
    {
        *(int*)iterator = *(int*)((nint)vector + 4);
        return iterator;
    }

    internal static unsafe ElementIterator* GetEndIterator(ElementVector* vector, ElementIterator* iterator)
    {
        *(int*)iterator = *(int*)((nint)vector + 8);
        return iterator;
    }

    /// <summary>
    /// Elements are 16 bytes, hence the shift by 4; 48 bytes of live data give 3.
    /// </summary>
    internal static unsafe uint CountElements(ElementVector* vector)
    {
        return (uint)(*(int*)((nint)vector + 8) - *(int*)((nint)vector + 4) >> 4);
    }

    internal static unsafe void RemoveLastElement(ElementVector* vector)
    {
        int last = *(int*)((nint)vector + 8);
        // Masking the byte span with -16 keeps whole elements only, so the test is true when at
        // least one record is live; an empty vector is left unchanged.
        if ((last - *(int*)((nint)vector + 4) & -16) != 0)
        {
            DestroyElementRangeTagged((EnableState*)(last - 16), (EnableState*)last, (EnableStateAllocator*)vector, default(_Nonscalar_ptr_iterator_tag));
            *(int*)((nint)vector + 8) = *(int*)((nint)vector + 8) + -16;
        }
    }

    internal static unsafe EnableState* GetIteratorPointer(ElementIterator* iterator)
    {
        return (EnableState*)(*(int*)iterator);
    }

    internal static unsafe bool NotEqualIterators(ElementCursor* cursor, ElementCursor* _Right)
    {
        return *(int*)cursor != *(int*)_Right;
    }

    internal static unsafe void DestroyAllocator(EnableStateAllocatorBase* allocator)
    {
    }

    /// <summary>
    /// Uses end of storage at +12, not last, so the result is the allocated room counted in 4-byte
    /// states; a null first yields 0 whatever the other fields hold.
    /// </summary>
    internal static unsafe uint GetStateCount(ControlFlagBlock* vector)
    {
        uint first = (uint)(*(int*)((nint)vector + 4));
        int count;
        if (first == 0u)
        {
            count = 0;
        }
        else
        {
            count = *(int*)((nint)vector + 12) - (int)first >> 2;
        }
        return (uint)count;
    }

    /// <summary>
    /// Gives the allocated room in 16-byte records, measured from first to end of storage, and 0
    /// when no block exists.
    /// </summary>
    internal static unsafe uint GetCapacity(ElementVector* vector)
    {
        uint first = (uint)(*(int*)((nint)vector + 4));
        int count;
        if (first == 0u)
        {
            count = 0;
        }
        else
        {
            count = *(int*)((nint)vector + 12) - (int)first >> 4;
        }
        return (uint)count;
    }

    /// <summary>
    /// True when last and first are less than 16 bytes apart, meaning no whole record is live.
    /// </summary>
    internal static unsafe bool IsEmpty(ElementVector* vector)
    {
        return (*(int*)((nint)vector + 8) - *(int*)((nint)vector + 4) & -16) == 0;
    }

    /// <summary>
    /// Resets the fields first, so a zero request leaves the vector empty with no block and returns
    /// false. Otherwise it allocates, sets first and last to the block and end to block + _Capacity
    /// * 16; a capacity of 3 puts end at block + 48.
    /// </summary>
    internal static unsafe bool ReserveElements(ElementVector* vector, uint _Capacity)
    {
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        *(int*)((nint)vector + 12) = 0;
        if (_Capacity == 0u)
        {
            return false;
        }
        // 268435455 is the largest count whose 16-byte size still fits in 32 bits; ThrowEnableStateLengthError is called
        // above it.
        if (268435455u < _Capacity)
        {
            ThrowEnableStateLengthError();
        }
        // Only storage is obtained here and no records are constructed, which is why last is set
        // equal to first.
        EnableState* block = AllocateEnableStates((EnableStateAllocator*)vector, _Capacity);
        *(int*)((nint)vector + 4) = (int)block;
        *(int*)((nint)vector + 8) = (int)block;
        *(int*)((nint)vector + 12) = (int)((int)_Capacity * 16 + (nint)block);
        return true;
    }

    /// <summary>
    /// Frees the inner blocks of the records in range without moving the vector's last field.
    /// </summary>
    internal static unsafe void DestroyElements(ElementVector* vector, EnableState* _First, EnableState* _Last)
    {
        DestroyElementRangeTagged(_First, _Last, (EnableStateAllocator*)vector, default(_Nonscalar_ptr_iterator_tag));
    }

    /// <summary>
    /// Runs the same sequence as FreeAndReset: destroy records, delete the array if there is one,
    /// then zero all three fields.
    /// </summary>
    internal static unsafe void ClearAndFree(ElementVector* vector)
    {
        uint first = (uint)(*(int*)((nint)vector + 4));
        if (first != 0u)
        {
            DestroyElementRangeTagged((EnableState*)first, (EnableState*)(*(int*)((nint)vector + 8)), (EnableStateAllocator*)vector, default(_Nonscalar_ptr_iterator_tag));
            delete((void*)(*(int*)((nint)vector + 4)));
        }
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        *(int*)((nint)vector + 12) = 0;
    }

    internal static unsafe EnableStateAllocatorBase* PassThroughAllocator(EnableStateAllocatorBase* allocator, EnableStateAllocator* _Al)
    {
        return allocator;
    }

    internal static unsafe void DisposeIteratorState(IteratorSentinel* sentinel)
    {
    }

    internal static unsafe EnableStateAllocator* GetAllocator(EnableStateAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// other is not read; the allocator carries no state to copy.
    /// </summary>
    internal static unsafe EnableStateAllocator* AssignAllocator(EnableStateAllocator* allocator, EnableStateAllocator* other)
    {
        return allocator;
    }

    internal static unsafe FormatterAllocator* AssignProxyAllocator(FormatterAllocator* allocator, FormatterAllocator* other)
    {
        return allocator;
    }

    internal static unsafe ElementIterator* SetIteratorPointer(ElementIterator* iterator, EnableState* _Ptr)
    {
        *(int*)iterator = (int)_Ptr;
        return iterator;
    }

    internal static unsafe EnableState* GetPointer(ElementIterator* iterator)
    {
        return (EnableState*)(*(int*)iterator);
    }

    /// <summary>
    /// Steps one 16-byte record forward.
    /// </summary>
    internal static unsafe ElementIterator* AdvanceIterator(ElementIterator* iterator)
    {
        *(int*)iterator = *(int*)iterator + 16;
        return iterator;
    }

    internal static unsafe bool EqualIterators(ElementCursor* cursor, ElementCursor* _Right)
    {
        return *(int*)cursor == *(int*)_Right;
    }

    internal static unsafe StateIterator* GetBeginState(ControlFlagBlock* vector, StateIterator* iterator)
    {
        *(int*)iterator = *(int*)((nint)vector + 4);
        return iterator;
    }

    internal static unsafe StateIterator* GetEndState(ControlFlagBlock* vector, StateIterator* iterator)
    {
        *(int*)iterator = *(int*)((nint)vector + 8);
        return iterator;
    }

    /// <summary>
    /// Returns the fixed limit that ReserveElements checks against; the vector argument is not
    /// read.
    /// </summary>
    internal static unsafe uint MaxElementCount(ElementVector* vector)
    {
        return 268435455u;
    }

    internal static unsafe IteratorSentinel* PassThroughSentinel(IteratorSentinel* sentinel, EnableStateAllocator* allocator)
    {
        return sentinel;
    }

    /// <summary>
    /// count is not used; the block is released with delete whatever its size.
    /// </summary>
    internal static unsafe void DeallocateBlock(EnableStateAllocator* allocator, EnableState* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Moves back _Off records of 16 bytes each; _Off 2 subtracts 32, and a negative _Off moves
    /// forward.
    /// </summary>
    internal static unsafe ElementIterator* MoveIteratorBackward(ElementIterator* iterator, int _Off)
    {
        *(int*)iterator = *(int*)iterator + _Off * -16;
        return iterator;
    }

    internal static unsafe ElementCursor* SetHandle(ElementCursor* cursor, EnableState* _Ptr)
    {
        *(int*)cursor = (int)_Ptr;
        return cursor;
    }

    internal static unsafe EnableState* GetHandlePointer(ElementCursor* cursor)
    {
        return (EnableState*)(*(int*)cursor);
    }

    internal static unsafe ElementCursor* AdvanceHandle(ElementCursor* cursor)
    {
        *(int*)cursor = *(int*)cursor + 16;
        return cursor;
    }

    /// <summary>
    /// Gives the distance in records: the byte difference shifted right by 4, so cursors 48 bytes
    /// apart give 3. The arithmetic shift keeps the result negative when cursor lies before _Right.
    /// </summary>
    internal static unsafe int HandleDifference(ElementCursor* cursor, ElementCursor* _Right)
    {
        return *(int*)cursor - *(int*)_Right >> 4;
    }

    internal static unsafe uint MaxAllocatorSize(EnableStateAllocator* allocator)
    {
        return 268435455u;
    }

    /// <summary>
    /// A positive _Off moves forward by 16 bytes per record, the inverse of MoveIteratorBackward.
    /// </summary>
    internal static unsafe ElementIterator* OffsetIterator(ElementIterator* iterator, int _Off)
    {
        *(int*)iterator = *(int*)iterator + _Off * 16;
        return iterator;
    }

    internal static unsafe StateIterator* SetStateIterator(StateIterator* iterator, EnableState.State* _Ptr)
    {
        *(int*)iterator = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Applies the same 16-byte-per-record offset as OffsetIterator, to a cursor.
    /// </summary>
    internal static unsafe ElementCursor* OffsetHandle(ElementCursor* cursor, int _Off)
    {
        *(int*)cursor = *(int*)cursor + _Off * 16;
        return cursor;
    }

    /// <summary>
    /// Copies 4-byte states front to back and returns one past the last written; an empty range
    /// returns _Dest. Because of that order, an overlapping target must not start inside the source
    /// after _First.
    /// </summary>
    internal static unsafe EnableState.State* CopyStates(EnableState.State* _First, EnableState.State* _Last, EnableState.State* _Dest)
    {
        EnableState.State* target = _Dest;
        EnableState.State* source = _First;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                *(int*)target = *(int*)source;
                target = (EnableState.State*)((nint)target + 4);
                source = (EnableState.State*)((nint)source + 4);
            } while ((nint)source != (nint)_Last);
        }
        return target;
    }

    internal static unsafe void DestroyElementRange(EnableState* _First, EnableState* _Last, EnableStateAllocator* _Al)
    {
        DestroyElementRangeTagged(_First, _Last, _Al, default(_Nonscalar_ptr_iterator_tag));
    }

    /// <summary>
    /// Gives each 16-byte record in the range its own copy of _Val's state vector through
    /// AssignStateVector; _Val itself is not changed.
    /// </summary>
    internal static unsafe void FillStateRange(EnableState* _First, EnableState* _Last, EnableState* _Val)
    {
        EnableState* element = _First;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                AssignStateVector((ControlFlagBlock*)element, (ControlFlagBlock*)_Val);
                element = (EnableState*)((nint)element + 16);
            } while ((nint)element != (nint)_Last);
        }
    }

    /// <summary>
    /// Assigns records from the back, decrementing both cursors before each assignment, so the
    /// target range ends at _Dest and the result is its first record; two records give _Dest - 32.
    /// The backward order lets the target overlap the later part of the source.
    /// </summary>
    internal static unsafe EnableState* CopyStatesBackward(EnableState* _First, EnableState* _Last, EnableState* _Dest)
    {
        EnableState* target = _Dest;
        EnableState* source = _Last;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                source = (EnableState*)((nint)source - 16);
                target = (EnableState*)((nint)target - 16);
                AssignStateVector((ControlFlagBlock*)target, (ControlFlagBlock*)source);
            } while ((nint)source != (nint)_First);
        }
        return target;
    }

    internal static unsafe random_access_iterator_tag* PassThroughStateTag(random_access_iterator_tag* tag, EnableState.State** first, EnableState.State** last)
    {
        return tag;
    }

    /// <summary>
    /// Does the same as CopyStates but advances the parameters themselves and returns the final
    /// _Dest.
    /// </summary>
    internal static unsafe EnableState.State* CopyStatesUnchecked(EnableState.State* _First, EnableState.State* _Last, EnableState.State* _Dest, random_access_iterator_tag destCategory, _Nonscalar_ptr_iterator_tag pointerTag, _Range_checked_iterator_tag checkedTag)
    {
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                *(int*)_Dest = *(int*)_First;
                _Dest = (EnableState.State*)((nint)_Dest + 4);
                _First = (EnableState.State*)((nint)_First + 4);
            } while ((nint)_First != (nint)_Last);
        }
        return _Dest;
    }

    internal static unsafe _Nonscalar_ptr_iterator_tag MakeNonscalarTag(EnableState** first, EnableState** last)
    {
        return default(_Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// For each record, frees the inner state block at +4 if present and zeroes first, last and
    /// end, leaving the 16-byte record itself in place. Because the fields become zero, a second
    /// pass over the same records frees nothing.
    /// </summary>
    internal static unsafe void DestroyElementRangeTagged(EnableState* _First, EnableState* _Last, EnableStateAllocator* _Al, _Nonscalar_ptr_iterator_tag pointerTag)
    {
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                EnableState* storage = (EnableState*)((nint)_First + 4);
                uint block = (uint)(*(int*)storage);
                if (block != 0u)
                {
                    delete((void*)block);
                }
                *(int*)storage = 0;
                *(int*)((nint)_First + 8) = 0;
                *(int*)((nint)_First + 12) = 0;
                _First = (EnableState*)((nint)_First + 16);
            } while ((nint)_First != (nint)_Last);
        }
    }

    /// <summary>
    /// Does the same as FillStateRange, stepping the _First parameter directly.
    /// </summary>
    internal static unsafe void FillStateRangeValue(EnableState* _First, EnableState* _Last, EnableState* _Val)
    {
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                AssignStateVector((ControlFlagBlock*)_First, (ControlFlagBlock*)_Val);
                _First = (EnableState*)((nint)_First + 16);
            } while ((nint)_First != (nint)_Last);
        }
    }

    internal static unsafe random_access_iterator_tag* PassThroughEnableTag(random_access_iterator_tag* tag, EnableState** first, EnableState** last)
    {
        return tag;
    }

    internal static unsafe _Undefined_move_tag MakeUndefinedTagFor(EnableState** iterator)
    {
        return default(_Undefined_move_tag);
    }

    /// <summary>
    /// Despite the move tag, records are assigned rather than moved, so the sources keep their
    /// state blocks; otherwise it matches CopyStatesBackward step for step.
    /// </summary>
    internal static unsafe EnableState* MoveStatesBackward(EnableState* _First, EnableState* _Last, EnableState* _Dest, random_access_iterator_tag _First_dest_cat, _Undefined_move_tag moveTag, _Range_checked_iterator_tag checkedTag)
    {
        EnableState* target = _Dest;
        EnableState* source = _Last;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                source = (EnableState*)((nint)source - 16);
                target = (EnableState*)((nint)target - 16);
                AssignStateVector((ControlFlagBlock*)target, (ControlFlagBlock*)source);
            } while ((nint)source != (nint)_First);
        }
        return target;
    }

    /// <summary>
    /// Copy-constructs a record in place when _Ptr is not null. If InitStateVector throws, the finally block
    /// calls delete on _Ptr; on success nothing is freed.
    /// </summary>
    internal static unsafe void ConstructStateAt(EnableStateAllocator* allocator, EnableState* _Ptr, EnableState* _Val)
    {
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                InitStateVector((ControlFlagBlock*)_Ptr, (ControlFlagBlock*)_Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Releases one record's inner state block and zeroes its three fields; the record's own 16
    /// bytes are not freed.
    /// </summary>
    internal static unsafe void DestroyStateAt(EnableStateAllocator* allocator, EnableState* _Ptr)
    {
        // +4 is the record's first pointer to its states; +8 and +12 are last and end of storage.
        EnableState* storage = (EnableState*)((nint)_Ptr + 4);
        uint block = (uint)(*(int*)storage);
        if (block != 0u)
        {
            delete((void*)block);
        }
        *(int*)storage = 0;
        *(int*)((nint)_Ptr + 8) = 0;
        *(int*)((nint)_Ptr + 12) = 0;
    }
}
