/*
 * Gives managed code raw-memory access to native mixer structures: strip commands, a vector of
 * strip pointers with 4-byte elements, a common data object whose bitmask records which fields are
 * set, and Hashtables reached through GCHandles. Every accessor reads or writes at fixed byte
 * offsets through pointer casts and keeps pointers in 4-byte int slots, so all offsets depend on
 * that layout. The vector helpers share one layout: word 1 is begin, word 2 is the end of used
 * elements and word 3 is the end of capacity, and sizes are byte differences shifted right by 2.
 * Handle boxes and the active backer repository keep a GCHandle in their first word, so a box is
 * allocated, given a target, read, and only then freed. Many of the callback and allocator members
 * return their first argument or do nothing.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

internal partial class Module1
{
    /// <summary>
    /// Bit flags kept in the int at offset 4 of a common data object. Each setter ORs in its bit
    /// and each TryGet reports whether its bit is set. The values are powers of two so they
    /// combine; pan plus volume gives 48.
    /// </summary>
    private const int HasNameToken = 1;
    private const int HasLabelToken = 2;
    private const int HasSolo = 4;
    private const int HasMute = 8;
    private const int HasPan = 16;
    private const int HasVolume = 32;
    private const int HasLevel = 64;
    private const int HasColorToken = 128;
    private const int HasIconToken = 256;
    /// <summary>
    /// Trim uses bit 17, apart from the low flag bits.
    /// </summary>
    private const int HasTrim = 131072;
    /// <summary>
    /// Slot flags start at bit 18, and slot n uses HasFirstSlot shifted left by n. Slot 0 is 262144
    /// and slot 2 is 1048576.
    /// </summary>
    private const int HasFirstSlot = 262144;

    #region Memory Manipulation

    internal static unsafe void delete(void* block, void* place)
    {
    }

    #endregion

    #region Strip Commands

    /// <summary>
    /// Writes every field of the command record so no stale value survives. The type goes at offset
    /// 0 and the value double at 8 is set to 0.0. The count goes at 16, and the flags at 20 and the
    /// data, strip and raw pointer slots at 24, 28 and 32 are zeroed. The same pointer is returned
    /// for chaining.
    /// </summary>
    internal static unsafe MixerFront.IStripCommand* InitCommand(MixerFront.IStripCommand* command, MixerFront.IStripCommand.CommandType ctype, int n)
    {
        // The double sits at offset 8, and none of the initialisers write bytes 4 to 7.
        byte* fields = (byte*)command;
        *(int*)fields = (int)ctype;
        *(double*)(fields + 8) = 0.0;
        *(int*)(fields + 16) = n;
        *(int*)(fields + 20) = 0;
        *(int*)(fields + 24) = 0;
        *(int*)(fields + 28) = 0;
        *(int*)(fields + 32) = 0;
        return command;
    }

    /// <summary>
    /// Same layout as InitCommand, except that the value double at offset 8 is taken from d.
    /// </summary>
    internal static unsafe MixerFront.IStripCommand* InitCommandWithValue(MixerFront.IStripCommand* command, MixerFront.IStripCommand.CommandType ctype, int n, double d)
    {
        byte* fields = (byte*)command;
        *(int*)fields = (int)ctype;
        *(double*)(fields + 8) = d;
        *(int*)(fields + 16) = n;
        *(int*)(fields + 20) = 0;
        *(int*)(fields + 24) = 0;
        *(int*)(fields + 28) = 0;
        *(int*)(fields + 32) = 0;
        return command;
    }

    /// <summary>
    /// Stores pData's address in the 4-byte slot at offset 24 and nFlags at 20. The strip and raw
    /// slots stay zero, so GetCommandStrip and GetCommandRaw return null for such a command.
    /// </summary>
    internal static unsafe MixerFront.IStripCommand* InitCommandWithData(MixerFront.IStripCommand* command, MixerFront.IStripCommand.CommandType ctype, MixerFront.IStripData* pData, int n, int nFlags)
    {
        byte* fields = (byte*)command;
        *(int*)fields = (int)ctype;
        *(double*)(fields + 8) = 0.0;
        *(int*)(fields + 16) = n;
        *(int*)(fields + 20) = nFlags;
        *(int*)(fields + 24) = (int)pData;
        *(int*)(fields + 28) = 0;
        *(int*)(fields + 32) = 0;
        return command;
    }

    /// <summary>
    /// Sets only the type and the strip pointer at offset 28; the count and value are zero.
    /// </summary>
    internal static unsafe MixerFront.IStripCommand* InitCommandWithStrip(MixerFront.IStripCommand* command, MixerFront.IStripCommand.CommandType ctype, MixerFront.IMixerStrip* pStrip)
    {
        byte* fields = (byte*)command;
        *(int*)fields = (int)ctype;
        *(double*)(fields + 8) = 0.0;
        *(int*)(fields + 16) = 0;
        *(int*)(fields + 20) = 0;
        *(int*)(fields + 24) = 0;
        *(int*)(fields + 28) = (int)pStrip;
        *(int*)(fields + 32) = 0;
        return command;
    }

    /// <summary>
    /// Puts the raw pointer at offset 32 and the count at 16; the data and strip slots are zero.
    /// </summary>
    internal static unsafe MixerFront.IStripCommand* InitCommandWithRaw(MixerFront.IStripCommand* command, MixerFront.IStripCommand.CommandType ctype, void* pData, int n)
    {
        byte* fields = (byte*)command;
        *(int*)fields = (int)ctype;
        *(double*)(fields + 8) = 0.0;
        *(int*)(fields + 16) = n;
        *(int*)(fields + 20) = 0;
        *(int*)(fields + 24) = 0;
        *(int*)(fields + 28) = 0;
        *(int*)(fields + 32) = (int)pData;
        return command;
    }

    /// <summary>
    /// The getters read the same offsets the Init functions write, so reading a slot an Init left
    /// zero gives 0 or a null pointer.
    /// </summary>
    internal static unsafe MixerFront.IStripCommand.CommandType GetCommandType(MixerFront.IStripCommand* command)
    {
        return (MixerFront.IStripCommand.CommandType)(*(int*)command);
    }

    internal static unsafe double GetCommandValue(MixerFront.IStripCommand* command)
    {
        return *(double*)((byte*)command + 8);
    }

    internal static unsafe int GetCommandCount(MixerFront.IStripCommand* command)
    {
        return *(int*)((byte*)command + 16);
    }

    internal static unsafe MixerFront.IStripData* GetCommandData(MixerFront.IStripCommand* command)
    {
        // Rebuilds the pointer from the 32-bit int at offset 24, written by InitCommandWithData or
        // SetCommandData.
        return (MixerFront.IStripData*)(*(int*)((byte*)command + 24));
    }

    internal static unsafe MixerFront.IMixerStrip* GetCommandStrip(MixerFront.IStripCommand* command)
    {
        return (MixerFront.IMixerStrip*)(*(int*)((byte*)command + 28));
    }

    internal static unsafe int GetCommandFlags(MixerFront.IStripCommand* command)
    {
        return *(int*)((byte*)command + 20);
    }

    internal static unsafe void* GetCommandRaw(MixerFront.IStripCommand* command)
    {
        return (void*)(*(int*)((byte*)command + 32));
    }

    /// <summary>
    /// Each setter overwrites one slot and leaves the rest untouched, so a command built by one
    /// Init can carry fields belonging to another.
    /// </summary>
    internal static unsafe void SetCommandData(MixerFront.IStripCommand* command, MixerFront.IStripData* pData)
    {
        *(int*)((byte*)command + 24) = (int)pData;
    }

    internal static unsafe void SetCommandValue(MixerFront.IStripCommand* command, double d)
    {
        *(double*)((byte*)command + 8) = d;
    }

    internal static unsafe void SetCommandCount(MixerFront.IStripCommand* command, int n)
    {
        *(int*)((byte*)command + 16) = n;
    }

    internal static unsafe void SetCommandStrip(MixerFront.IStripCommand* command, MixerFront.IMixerStrip* pStrip)
    {
        *(int*)((byte*)command + 28) = (int)pStrip;
    }

    internal static unsafe void SetCommandFlags(MixerFront.IStripCommand* command, int n)
    {
        *(int*)((byte*)command + 20) = n;
    }

    internal static unsafe void SetCommandRaw(MixerFront.IStripCommand* command, void* pRaw)
    {
        *(int*)((byte*)command + 32) = (int)pRaw;
    }

    #endregion

    #region Sessions

    /// <summary>
    /// Follows the pointer at offset 4 of the session, steps 4 bytes in, and reads a begin/end pair
    /// at words 1 and 2, as in the vector layout below. The count is the byte span divided by 4;
    /// begin 0x2000 and end 0x2010 give 4 strips.
    /// </summary>
    internal static unsafe int GetStripCount(MixerFront.StripCollectionSession* session)
    {
        int* strips = (int*)(*(int*)((byte*)session + 4) + 4);
        return (strips[2] - strips[1]) >> 2;
    }

    #endregion

    #region Strip Vector

    /// <summary>
    /// Layout used by everything in this region: word 0 is left alone, word 1 is begin, word 2 is
    /// the end of stored elements, and word 3 is the end of allocated capacity. Zeroing words 1 to
    /// 3 marks the vector as empty with no storage.
    /// </summary>
    internal static unsafe CppRuntime.StdVectorBase* InitVectorStorage(CppRuntime.StdVectorBase* vector)
    {
        int* fields = (int*)vector;
        fields[1] = 0;
        fields[2] = 0;
        fields[3] = 0;
        return vector;
    }

    /// <summary>
    /// Frees the element block only when begin is non-zero, then zeroes all three words. A second
    /// call then finds begin 0 and does nothing more.
    /// </summary>
    internal static unsafe void ReleaseVectorStorage(CppRuntime.StdVectorBase* vector)
    {
        int* fields = (int*)vector;
        uint begin = (uint)fields[1];

        if (begin != 0u)
        {
            delete((void*)begin);
        }

        fields[1] = 0;
        fields[2] = 0;
        fields[3] = 0;
    }

    /// <summary>
    /// An iterator is a single 4-byte address. Begin copies word 1 into the caller's iterator and
    /// returns that iterator.
    /// </summary>
    internal static unsafe CppRuntime.VectorIterator* GetVectorBegin(CppRuntime.StdVectorBase* vector, CppRuntime.VectorIterator* returnd)
    {
        *(int*)returnd = ((int*)vector)[1];
        return returnd;
    }

    internal static unsafe CppRuntime.VectorIterator* GetVectorEnd(CppRuntime.StdVectorBase* vector, CppRuntime.VectorIterator* returnd)
    {
        *(int*)returnd = ((int*)vector)[2];
        return returnd;
    }

    /// <summary>
    /// Each element is a 4-byte pointer, so the count is the byte span divided by 4; begin 0x1000
    /// and end 0x100C give 3. Empty storage gives 0 because both words are zero.
    /// </summary>
    internal static unsafe uint GetVectorSize(CppRuntime.StdVectorBase* vector)
    {
        int* fields = (int*)vector;
        return (uint)((fields[2] - fields[1]) >> 2);
    }

    /// <summary>
    /// The address of element _Pos is begin plus _Pos*4, so callers must keep _Pos below
    /// GetVectorSize.
    /// </summary>
    internal static unsafe MixerFront.IMixerStrip** GetVectorElementPtr(CppRuntime.StdVectorBase* vector, uint _Pos)
    {
        return (MixerFront.IMixerStrip**)((int)(_Pos * 4u) + ((int*)vector)[1]);
    }

    internal static unsafe void DestroyAllocatorRebind(CppRuntime.AllocatorRebind* rebind)
    {
    }

    /// <summary>
    /// Resets the vector first, so after any return it is either empty or freshly allocated. A
    /// capacity of 0 returns false without allocating.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AllocateVectorStorage(CppRuntime.StdVectorBase* vector, uint _Capacity)
    {
        int* fields = (int*)vector;
        fields[1] = 0;
        fields[2] = 0;
        fields[3] = 0;

        if (_Capacity == 0u)
        {
            return false;
        }

        // 1073741823 is the largest count whose byte size, count*4, still fits in 32 bits.
        // Anything larger goes to ThrowLengthError before memory is requested.
        if (1073741823u < _Capacity)
            ThrowLengthError();

        // The vector pointer is passed as its own allocator. Begin and end both start at pDat,
        // giving size 0, and word 3 is pDat plus capacity*4; capacity 8 at 0x3000 gives a capacity
        // end of 0x3020.
        MixerFront.IMixerStrip** pDat = AllocateElements((CppRuntime.StripPointerAllocator*)vector, _Capacity);
        fields[1] = (int)pDat;
        fields[2] = (int)pDat;
        fields[3] = (int)_Capacity * 4 + (int)pDat;

        return true;
    }

    /// <summary>
    /// Same release steps as ReleaseVectorStorage: free the block when begin is non-zero, then zero
    /// begin, end and capacity end.
    /// </summary>
    internal static unsafe void FreeVectorStorage(CppRuntime.StdVectorBase* vector)
    {
        int* fields = (int*)vector;
        uint begin = (uint)fields[1];

        if (begin != 0u)
        {
            delete((void*)begin);
        }

        fields[1] = 0;
        fields[2] = 0;
        fields[3] = 0;
    }

    /// <summary>
    /// Returns rebind unchanged; the allocator argument is not read.
    /// </summary>
    internal static unsafe CppRuntime.AllocatorRebind* InitAllocatorRebind(CppRuntime.AllocatorRebind* rebind, CppRuntime.StripPointerAllocator* _Al)
    {
        return rebind;
    }

    internal static unsafe void DestroyAllocatorTag(CppRuntime.AllocatorTag* tag)
    {
    }

    /// <summary>
    /// Both CopyAllocator overloads return their first argument and copy nothing.
    /// </summary>
    internal static unsafe CppRuntime.StripPointerAllocator* CopyAllocator(CppRuntime.StripPointerAllocator* returnd)
    {
        return returnd;
    }

    [SpecialName]
    internal static unsafe CppRuntime.StripPointerAllocator* CopyAllocator(CppRuntime.StripPointerAllocator* allocator, CppRuntime.StripPointerAllocator* _Right)
    {
        return allocator;
    }

    internal static unsafe CppRuntime.VectorIterator* InitVectorIterator(CppRuntime.VectorIterator* iterator, MixerFront.IMixerStrip** _Ptr)
    {
        *(int*)iterator = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Same limit that AllocateVectorStorage checks and that GetAllocatorMaxSize returns.
    /// </summary>
    internal static unsafe uint GetVectorMaxSize(CppRuntime.StdVectorBase* vector)
    {
        return 1073741823u;
    }

    internal static unsafe void DestroyRange(CppRuntime.StdVectorBase* vector, MixerFront.IMixerStrip** _First, MixerFront.IMixerStrip** _Last)
    {
    }

    internal static unsafe CppRuntime.AllocatorTag* InitAllocatorTag(CppRuntime.AllocatorTag* tag, CppRuntime.StripPointerAllocator* allocator)
    {
        return tag;
    }

    /// <summary>
    /// Releases the block at _Ptr; count is not used.
    /// </summary>
    internal static unsafe void DeallocateElements(CppRuntime.StripPointerAllocator* allocator, MixerFront.IMixerStrip** _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    internal static unsafe CppRuntime.VectorConstIterator* InitConstIterator(CppRuntime.VectorConstIterator* iterator, MixerFront.IMixerStrip** _Ptr)
    {
        *(int*)iterator = (int)_Ptr;
        return iterator;
    }

    internal static unsafe uint GetAllocatorMaxSize(CppRuntime.StripPointerAllocator* allocator)
    {
        return 1073741823u;
    }

    /// <summary>
    /// Forwards to InsertRangeWithTag with a default forward_iterator_tag, which selects the
    /// forward-iterator overload.
    /// </summary>
    internal static unsafe void InsertRange(CppRuntime.StdVectorBase* vector, CppRuntime.VectorConstIterator _Where, CppRuntime.VectorIterator _First, CppRuntime.VectorIterator _Last)
    {
        CppRuntime.forward_iterator_tag ift = default(CppRuntime.forward_iterator_tag);
        InsertRangeWithTag(vector, _Where, _First, _Last, ift);
    }

    internal static unsafe void DestroyElements(MixerFront.IMixerStrip** _First, MixerFront.IMixerStrip** _Last, CppRuntime.StripPointerAllocator* _Al)
    {
    }

    internal static unsafe CppRuntime.random_access_iterator_tag* InitRandomAccessTag(CppRuntime.random_access_iterator_tag* returnd, CppRuntime.VectorIterator* iterator)
    {
        return returnd;
    }

    internal static unsafe CppRuntime._Scalar_ptr_iterator_tag GetScalarPtrTag(MixerFront.IMixerStrip*** first, MixerFront.IMixerStrip*** second)
    {
        return default(CppRuntime._Scalar_ptr_iterator_tag);
    }

    internal static unsafe void DestroyElements(MixerFront.IMixerStrip** _First, MixerFront.IMixerStrip** _Last, CppRuntime.StripPointerAllocator* _Al, CppRuntime._Scalar_ptr_iterator_tag tag)
    {
    }

    /// <summary>
    /// Returns the total slot count from begin to capacity end, including used slots, and 0 for a
    /// vector with no storage. For example, begin 0x3000 and capacity end 0x3020 give 8.
    /// </summary>
    internal static unsafe uint GetVectorFreeCapacity(CppRuntime.StdVectorBase* vector)
    {
        int* fields = (int*)vector;
        uint first = (uint)fields[1];
        int capacity;

        if (first == 0u)
        {
            capacity = 0;
        }
        else
        {
            capacity = (fields[3] - (int)first) >> 2;
        }
        return (uint)capacity;
    }

    /// <summary>
    /// Swaps elements from both ends toward the middle. With four elements it swaps 0 with 3, then
    /// 1 with 2, and stops when the pointers meet. With an odd count the middle element stays put,
    /// and an empty range exits at once.
    /// </summary>
    internal static unsafe void ReverseElements(CppRuntime.StdVectorBase* vector, MixerFront.IMixerStrip** _First, MixerFront.IMixerStrip** _Last)
    {
        while (_First != _Last)
        {
            // _Last is exclusive, so it is stepped back before each swap. The check after the step
            // stops an odd-length range at its middle.
            _Last--;
            if (_First == _Last)
                break;

            MixerFront.IMixerStrip* _Val = *_First;
            *_First = *_Last;
            *_Last = _Val;

            _First++;
        }
    }

    /// <summary>
    /// Copies the bytes in [_First, _Last) to _Ptr with memmove_s, which handles overlapping
    /// ranges. It returns the address just past the copied block, so three elements copied to
    /// 0x4000 return 0x400C. An empty range copies nothing and returns _Ptr.
    /// </summary>
    internal static unsafe MixerFront.IMixerStrip** MoveElementsBackward(CppRuntime.StdVectorBase* vector, MixerFront.IMixerStrip** _First, MixerFront.IMixerStrip** _Last, MixerFront.IMixerStrip** _Ptr)
    {
        int size = (int)(((int)_Last - (int)_First) >> 2);
        int _Count = size * 4;
        int _Result = _Count + (int)_Ptr;

        if (size > 0)
        {
            // The destination size passed equals the byte count, so memmove_s treats the
            // destination as holding exactly the copied span.
            memmove_s((void*)_Ptr, (uint)_Count, (void*)_First, (uint)_Count);
        }

        return (MixerFront.IMixerStrip**)_Result;
    }

    /// <summary>
    /// Skips the swap when both pointers name the same slot.
    /// </summary>
    internal static unsafe void SwapElements(MixerFront.IMixerStrip** _Left, MixerFront.IMixerStrip** _Right)
    {
        if (_Left != _Right)
        {
            MixerFront.IMixerStrip* _Tmp = *_Left;
            *_Left = *_Right;
            *_Right = _Tmp;
        }
    }

    /// <summary>
    /// Same copy as MoveElementsBackward: the byte count comes from the range, memmove_s does the
    /// copy, and the end of the destination block is returned.
    /// </summary>
    internal static unsafe MixerFront.IMixerStrip** CopyElements(MixerFront.IMixerStrip** _First, MixerFront.IMixerStrip** _Last, MixerFront.IMixerStrip** _Dest, CppRuntime.StripPointerAllocator* _Al)
    {
        int size = (int)(((int)_Last - (int)_First) >> 2);
        int _Count = size * 4;
        int _Result = _Count + (int)_Dest;

        if (size > 0)
        {
            memmove_s((void*)_Dest, (uint)_Count, (void*)_First, (uint)_Count);
        }

        return (MixerFront.IMixerStrip**)_Result;
    }

    /// <summary>
    /// Same guarded swap as SwapElements.
    /// </summary>
    internal static unsafe void SwapElementsAlt(MixerFront.IMixerStrip** _Left, MixerFront.IMixerStrip** _Right)
    {
        if (_Left != _Right)
        {
            MixerFront.IMixerStrip* _Tmp = *_Left;
            *_Left = *_Right;
            *_Right = _Tmp;
        }
    }

    /// <summary>
    /// Both iterators hold raw addresses, so the byte difference divided by 4 gives the element
    /// distance; 0x1010 minus 0x1004 is 12 bytes, a distance of 3. The result is negative when the
    /// left iterator is earlier.
    /// </summary>
    internal static unsafe int IteratorDistance(CppRuntime.VectorIterator* iterator, CppRuntime.VectorConstIterator* _Right)
    {
        return (*(int*)iterator - *(int*)_Right) >> 2;
    }

    internal static unsafe int ConstIteratorDistance(CppRuntime.VectorConstIterator* iterator, CppRuntime.VectorConstIterator* _Right)
    {
        return (*(int*)iterator - *(int*)_Right) >> 2;
    }

    internal static unsafe CppRuntime._Undefined_move_tag GetUndefinedMoveTag(MixerFront.IMixerStrip*** iterator)
    {
        return default(CppRuntime._Undefined_move_tag);
    }

    /// <summary>
    /// The tag parameters only pick this overload; the copy itself is the same memmove_s of the
    /// range.
    /// </summary>
    internal static unsafe MixerFront.IMixerStrip** CopyElementsUndefinedMove(MixerFront.IMixerStrip** _First, MixerFront.IMixerStrip** _Last, MixerFront.IMixerStrip** _Dest, CppRuntime.StripPointerAllocator* _Al, CppRuntime._Undefined_move_tag moveTag, CppRuntime._Range_checked_iterator_tag checkedTag)
    {
        int size = (int)(((int)_Last - (int)_First) >> 2);
        int _Count = size * 4;
        int _Result = _Count + (int)_Dest;

        if (size > 0)
            memmove_s((void*)_Dest, (uint)_Count, (void*)_First, (uint)_Count);

        return (MixerFront.IMixerStrip**)_Result;
    }

    internal static unsafe CppRuntime._Nonscalar_ptr_iterator_tag GetNonscalarPtrTag(CppRuntime.VectorIterator* iterator, MixerFront.IMixerStrip*** pointer)
    {
        return default(CppRuntime._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// When _Ptr is non-null, the strip pointer held at _Val is written into it, so _Val must then
    /// point at a valid element. A null _Ptr is skipped.
    /// </summary>
    internal static unsafe void ConstructElement(CppRuntime.StripPointerAllocator* allocator, MixerFront.IMixerStrip** _Ptr, MixerFront.IMixerStrip** _Val)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_Val;
        }
    }

    internal static unsafe void DestroyElement(CppRuntime.StripPointerAllocator* allocator, MixerFront.IMixerStrip** _Ptr)
    {
    }

    /// <summary>
    /// Returns the address held by the iterator, which points to the element slot, not the strip
    /// pointer stored in it.
    /// </summary>
    internal static unsafe MixerFront.IMixerStrip** DereferenceIterator(CppRuntime.VectorIterator* iterator)
    {
        return (MixerFront.IMixerStrip**)(*(int*)iterator);
    }

    /// <summary>
    /// Advances in place by one element, 4 bytes, and returns the same iterator for chaining.
    /// </summary>
    internal static unsafe CppRuntime.VectorIterator* AdvanceIterator(CppRuntime.VectorIterator* iterator)
    {
        *(int*)iterator = *(int*)iterator + 4;
        return iterator;
    }

    /// <summary>
    /// Iterators compare by address only.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorNotEqual(CppRuntime.VectorConstIterator* iterator, CppRuntime.VectorConstIterator* _Right)
    {
        return (*(int*)iterator == *(int*)_Right) ? false : true;
    }

    internal static unsafe MixerFront.IMixerStrip** DereferenceConstIterator(CppRuntime.VectorConstIterator* iterator)
    {
        return (MixerFront.IMixerStrip**)(*(int*)iterator);
    }

    internal static unsafe CppRuntime.VectorConstIterator* AdvanceConstIterator(CppRuntime.VectorConstIterator* iterator)
    {
        *(int*)iterator = *(int*)iterator + 4;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorEqual(CppRuntime.VectorConstIterator* iterator, CppRuntime.VectorConstIterator* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    /// <summary>
    /// Forward copy with memmove_s that returns _Dest plus the copied bytes, so successive calls
    /// can append.
    /// </summary>
    internal static unsafe MixerFront.IMixerStrip** CopyElementsForward(MixerFront.IMixerStrip** _First, MixerFront.IMixerStrip** _Last, MixerFront.IMixerStrip** _Dest, CppRuntime.StripPointerAllocator* _Al)
    {
        int size = (int)(((int)_Last - (int)_First) >> 2);
        int _Count = size * 4;
        int _Result = _Count + (int)_Dest;

        if (size > 0)
            memmove_s((void*)_Dest, (uint)_Count, (void*)_First, (uint)_Count);

        return (MixerFront.IMixerStrip**)_Result;
    }

    /// <summary>
    /// Same null-guarded assignment as ConstructElement.
    /// </summary>
    internal static unsafe void AssignElement(MixerFront.IMixerStrip** _Ptr, MixerFront.IMixerStrip** _Val)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_Val;
        }
    }

    internal static unsafe void DestroyElementPtr(MixerFront.IMixerStrip** _Ptr)
    {
    }

    /// <summary>
    /// Scalar-tag overload that copies exactly as CopyElementsForward does.
    /// </summary>
    internal static unsafe MixerFront.IMixerStrip** CopyScalarElements(MixerFront.IMixerStrip** _First, MixerFront.IMixerStrip** _Last, MixerFront.IMixerStrip** _Dest, CppRuntime.StripPointerAllocator* _Al, CppRuntime._Scalar_ptr_iterator_tag scalarTag, CppRuntime._Range_checked_iterator_tag checkedTag)
    {
        int size = (int)(((int)_Last - (int)_First) >> 2);
        int _Count = size * 4;
        int _Result = _Count + (int)_Dest;

        if (size > 0)
            memmove_s((void*)_Dest, (uint)_Count, (void*)_First, (uint)_Count);

        return (MixerFront.IMixerStrip**)_Result;
    }

    internal static unsafe void SwapContainerBase(CppRuntime._Container_base* container, CppRuntime._Container_base* other)
    {
    }

    #endregion

    #region Process Hub

    /// <summary>
    /// Returns true for every message type and source without reading any argument.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HandleHubMessage(MixerFront.MixerMessaging.HubSwimmer* swimmer, MixerFront.MixerMessaging.MessageType type, MixerFront.MixerMessaging.Broadcaster* pSource, MixerFront.MixerMessaging.MessageData* pData)
    {
        return true;
    }

    #endregion

    #region Win Control Bridge Enabler

    /// <summary>
    /// Word 1 of the bridge holds a GCHandle to the Control, and a handle whose target is null
    /// leaves the enabled state unchanged. The handle must still be allocated, since the int is
    /// turned back into a GCHandle before the null test.
    /// </summary>
    internal static unsafe void SetControlEnabled(WinControls.WinControlBridge* bridge, [MarshalAs(UnmanagedType.U1)] bool bEnable)
    {
        GCHandle h = (GCHandle)new IntPtr(*(int*)((byte*)bridge + 4));
        if (h.Target != null)
        {
            // The handle is rebuilt from the same word, so h and h2 refer to the same Control.
            GCHandle h2 = (GCHandle)new IntPtr(*(int*)((byte*)bridge + 4));
            ((Control)h2.Target).Enabled = bEnable;
        }
    }

    #endregion

    #region Compressed Operator Assignment

    /// <summary>
    /// Copies the flag block from rhs into state through AssignStateVector and returns state, so
    /// assignments can chain.
    /// </summary>
    [SpecialName]
    internal static unsafe EnableState* CopyEnableState(EnableState* state, EnableState* rhs)
    {
        AssignStateVector((CppRuntime.ControlFlagBlock*)state, (CppRuntime.ControlFlagBlock*)rhs);
        return state;
    }

    #endregion

    #region MixerUICallbacks

    /// <summary>
    /// The callback entries in this region have empty bodies, so calling them changes nothing.
    /// </summary>
    internal static unsafe void NotifyPanChanged(MixerFront.IMixerUICallbacks* callbacks, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyVolumeChanged(MixerFront.IMixerUICallbacks* callbacks, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyLevelChanged(MixerFront.IMixerUICallbacks* callbacks, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyTrimChanged(MixerFront.IMixerUICallbacks* callbacks, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifySendChanged(MixerFront.IMixerUICallbacks* callbacks, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyBalanceChanged(MixerFront.IMixerUICallbacks* callbacks, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyChannelValueChanged(MixerFront.IMixerUICallbacks* callbacks, int nChannel, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyChannelLevelChanged(MixerFront.IMixerUICallbacks* callbacks, int nChannel, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyChannelSendChanged(MixerFront.IMixerUICallbacks* callbacks, int nChannel, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyGainChanged(MixerFront.IMixerUICallbacks* callbacks, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyWidthChanged(MixerFront.IMixerUICallbacks* callbacks, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyFaderChanged(MixerFront.IMixerUICallbacks* callbacks, double dVal, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyStripHint(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerStrip* pStrip, int nHint)
    {
    }

    internal static unsafe void NotifyStripSelected(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyStripTypeOpenState(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerStrip* pStrip, MixerFront.MixerStripType.MixerStripType type, [MarshalAs(UnmanagedType.U1)] bool bIsOpen)
    {
    }

    internal static unsafe void NotifyRefresh(MixerFront.IMixerUICallbacks* callbacks)
    {
    }

    internal static unsafe void NotifyMuteToggled(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerStrip* pStrip, [MarshalAs(UnmanagedType.U1)] bool bShiftPressed)
    {
    }

    internal static unsafe void NotifySoloToggled(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerStrip* pStrip, [MarshalAs(UnmanagedType.U1)] bool bShiftPressed)
    {
    }

    internal static unsafe void NotifyStripDelta(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerStrip* pStrip, int nDelta)
    {
    }

    internal static unsafe void NotifyStripArmed(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyStripBypassed(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyStripFocused(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyStripRemoved(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerStrip* pStrip)
    {
    }

    internal static unsafe void NotifyBatchBegin(MixerFront.IMixerUICallbacks* callbacks)
    {
    }

    internal static unsafe void NotifyBatchEnd(MixerFront.IMixerUICallbacks* callbacks)
    {
    }

    internal static unsafe void NotifyKeyPressed(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IKeyMessage* pEvent)
    {
    }

    /// <summary>
    /// Returns callbacks unchanged; other is not read.
    /// </summary>
    internal static unsafe MixerFront.IMixerUICallbacks* CopyUICallbacksRef(MixerFront.IMixerUICallbacks* callbacks, MixerFront.IMixerUICallbacks* other)
    {
        return callbacks;
    }

    #endregion

    #region Common Data Object

    /// <summary>
    /// Each setter ORs its flag into the mask at offset 4 and stores the value at its own offset:
    /// pan 24, volume 32, level 40, trim 48, solo 88 and mute 92. No setter here clears a flag.
    /// </summary>
    internal static unsafe void SetPan(MixerFront.CommonDataObject* data, double dPan)
    {
        *(int*)((byte*)data + 4) = *(int*)((byte*)data + 4) | HasPan;
        *(double*)((byte*)data + 24) = dPan;
    }

    internal static unsafe void SetVolume(MixerFront.CommonDataObject* data, double dVol)
    {
        *(int*)((byte*)data + 4) = *(int*)((byte*)data + 4) | HasVolume;
        *(double*)((byte*)data + 32) = dVol;
    }

    internal static unsafe void SetLevel(MixerFront.CommonDataObject* data, double dLev)
    {
        *(int*)((byte*)data + 4) = *(int*)((byte*)data + 4) | HasLevel;
        *(double*)((byte*)data + 40) = dLev;
    }

    internal static unsafe void SetMuteState(MixerFront.CommonDataObject* data, MixerFront.MuteState.MuteState state)
    {
        *(int*)((byte*)data + 4) = *(int*)((byte*)data + 4) | HasMute;
        *(int*)((byte*)data + 92) = (int)state;
    }

    internal static unsafe void SetSoloState(MixerFront.CommonDataObject* data, MixerFront.SoloState.SoloState state)
    {
        *(int*)((byte*)data + 4) = *(int*)((byte*)data + 4) | HasSolo;
        *(int*)((byte*)data + 88) = (int)state;
    }

    internal static unsafe void SetTrim(MixerFront.CommonDataObject* data, double dTrim)
    {
        *(int*)((byte*)data + 4) = *(int*)((byte*)data + 4) | HasTrim;
        *(double*)((byte*)data + 48) = dTrim;
    }

    /// <summary>
    /// Sets bit 18+nSlot, then writes through GetSlotValueRef. Slot 1 ORs in 524288 and stores dVal
    /// at the address that helper returns for slot 1.
    /// </summary>
    internal static unsafe void SetSlotValue(MixerFront.CommonDataObject* data, int nSlot, double dVal)
    {
        *(int*)((byte*)data + 4) = *(int*)((byte*)data + 4) | HasFirstSlot << nSlot;
        *GetSlotValueRef(data, nSlot) = dVal;
    }

    /// <summary>
    /// Each TryGet copies the stored value out whether or not its flag is set, then returns the
    /// flag. On false, the copied value is whatever sits in that slot.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetPan(MixerFront.CommonDataObject* data, double* dPan)
    {
        *dPan = *(double*)((byte*)data + 24);
        return (*(int*)((byte*)data + 4) & HasPan) > 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetVolume(MixerFront.CommonDataObject* data, double* dVol)
    {
        *dVol = *(double*)((byte*)data + 32);
        return (*(int*)((byte*)data + 4) & HasVolume) > 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetLevel(MixerFront.CommonDataObject* data, double* dLev)
    {
        *dLev = *(double*)((byte*)data + 40);
        return (*(int*)((byte*)data + 4) & HasLevel) > 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetMuteState(MixerFront.CommonDataObject* data, MixerFront.MuteState.MuteState* state)
    {
        *(int*)state = *(int*)((byte*)data + 92);
        return (*(int*)((byte*)data + 4) & HasMute) > 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetSoloState(MixerFront.CommonDataObject* data, MixerFront.SoloState.SoloState* state)
    {
        *(int*)state = *(int*)((byte*)data + 88);
        return (*(int*)((byte*)data + 4) & HasSolo) > 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetTrim(MixerFront.CommonDataObject* data, double* dTrim)
    {
        *dTrim = *(double*)((byte*)data + 48);
        return (*(int*)((byte*)data + 4) & HasTrim) > 0;
    }

    /// <summary>
    /// Uses the same GetSlotValueRef address and the same bit, 262144 shifted by nSlot, as
    /// SetSlotValue.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetSlotValue(MixerFront.CommonDataObject* data, int nSlot, double* dVal)
    {
        double* _Val = GetSlotValueRef(data, nSlot);
        *dVal = *_Val;

        return ((HasFirstSlot << nSlot) & *(int*)((byte*)data + 4)) > 0;
    }

    /// <summary>
    /// The token getters copy the token at offsets 8 (name), 12 (label), 16 (color) and 20 (icon)
    /// through AssignStringToken, then test flags 1, 2, 128 and 256.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetNameToken(MixerFront.CommonDataObject* data, MixerFront.StringToken* token)
    {
        AssignStringToken(token, (MixerFront.StringToken*)((byte*)data + 8));
        return (*(int*)((byte*)data + 4) & HasNameToken) > 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetLabelToken(MixerFront.CommonDataObject* data, MixerFront.StringToken* token)
    {
        AssignStringToken(token, (MixerFront.StringToken*)((byte*)data + 12));
        return (*(int*)((byte*)data + 4) & HasLabelToken) > 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetColorToken(MixerFront.CommonDataObject* data, MixerFront.StringToken* token)
    {
        AssignStringToken(token, (MixerFront.StringToken*)((byte*)data + 16));
        return (*(int*)((byte*)data + 4) & HasColorToken) > 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetIconToken(MixerFront.CommonDataObject* data, MixerFront.StringToken* token)
    {
        AssignStringToken(token, (MixerFront.StringToken*)((byte*)data + 20));
        return (*(int*)((byte*)data + 4) & HasIconToken) > 0;
    }

    #endregion

    #region GenericInt

    /// <summary>
    /// Both reference copies return their first argument unchanged.
    /// </summary>
    internal static unsafe MixerFront.ITooltipFormatter* CopyTooltipFormatterRef(MixerFront.ITooltipFormatter* formatter, MixerFront.ITooltipFormatter* other)
    {
        return formatter;
    }

    internal static unsafe MixerFront.IWindowHandleCourier* CopyWindowHandleCourierRef(MixerFront.IWindowHandleCourier* courier, MixerFront.IWindowHandleCourier* other)
    {
        return courier;
    }

    #endregion

    #region Standard IKeyMessage

    /// <summary>
    /// Returns the message pointer unchanged.
    /// </summary>
    internal static unsafe MixerFront.IKeyMessage* CopyKeyMessageRef(MixerFront.IKeyMessage* message)
    {
        return message;
    }

    internal static unsafe void ResetKeyMessage(MixerFront.IKeyMessage* message)
    {
    }

    #endregion

    #region Operator Deletes

    /// <summary>
    /// Sets the shared rootHandle field to a zero IntPtr.
    /// </summary>
    internal static void ClearRootHandle()
    {
        rootHandle = new IntPtr(0);
    }

    /// <summary>
    /// Releases the buffer's contents the same way as the vector helpers: free begin when it is
    /// set, then zero words 1 to 3. The buffer address is returned in both flag cases, and once bit
    /// 0 has deleted the object that address is no longer valid to use.
    /// </summary>
    internal static unsafe void* ReleaseBuffer(CppRuntime.BufferStorage* buffer, uint flags)
    {
        int* fields = (int*)buffer;
        uint begin = (uint)fields[1];

        if (begin != 0u)
        {
            delete((void*)begin);
        }

        fields[1] = 0;
        fields[2] = 0;
        fields[3] = 0;

        // Bit 0 of flags says the buffer object itself was allocated on the heap and must be freed
        // too; without it only the contents are released and the object stays valid and empty.
        if ((flags & 1u) != 0u)
        {
            delete((void*)buffer);
        }

        return (void*)buffer;
    }

    #endregion

    #region Active Backer Repository

    /// <summary>
    /// Word 0 of the repository holds a GCHandle to a Hashtable keyed by strip Name. A null strip,
    /// a missing name, or a stored value that is not an ActiveBacker all give null.
    /// </summary>
    internal static unsafe WinControls.ActiveBacker FindActiveBacker(WinControls.ActiveBackerRepository* repository, WinControls.BaseStrip pObj)
    {
        if (pObj == null)
        {
            return null;
        }

        string key = pObj.Name;

        GCHandle h = (GCHandle)new IntPtr(*(int*)repository);
        if (((Hashtable)h.Target).Contains(key))
        {
            GCHandle h2 = (GCHandle)new IntPtr(*(int*)repository);

            // The as cast returns null instead of throwing when the entry holds another type.
            return ((Hashtable)h2.Target)[key] as WinControls.ActiveBacker;
        }

        return null;
    }

    /// <summary>
    /// Adds the backer under pObj.Name. Hashtable.Add throws on a key already present or a null
    /// key, so each strip name can be registered only once.
    /// </summary>
    internal static unsafe void RegisterActiveBacker(WinControls.ActiveBackerRepository* repository, WinControls.BaseStrip pObj, WinControls.ActiveBacker pBacker)
    {
        string key = pObj.Name;

        GCHandle h = (GCHandle)new IntPtr(*(int*)repository);
        ((Hashtable)h.Target).Add(key, pBacker);
    }

    #endregion

    #region HashTable Bridges

    /// <summary>
    /// Allocates a normal GCHandle with no target and stores its 32-bit value in the box.
    /// SetHandleBoxTarget fills the target later, and FreeHandleBox must release the handle.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe HandleBox* AllocHandleBox(HandleBox* box)
    {
        IntPtr h = (IntPtr)GCHandle.Alloc(null);
        *(int*)box = (int)h.ToPointer();

        return box;
    }

    /// <summary>
    /// Frees the handle and zeroes the box, so the old handle value is not kept.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void FreeHandleBox(HandleBox* box)
    {
        IntPtr pHash = new IntPtr(*(int*)box);
        GCHandle tb = (GCHandle)pHash;

        tb.Free();
        *(int*)box = 0;
    }

    /// <summary>
    /// Replaces the target of the existing handle; the box keeps the same handle value.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe HandleBox* SetHandleBoxTarget(HandleBox* box, Hashtable t)
    {
        IntPtr pHash = new IntPtr(*(int*)box);
        GCHandle tb = (GCHandle)pHash;

        tb.Target = t;
        return box;
    }

    /// <summary>
    /// Both readers cast the handle's target to Hashtable. Before SetHandleBoxTarget is called the
    /// target is null, so they return null.
    /// </summary>
    internal static unsafe Hashtable GetHandleBoxTarget(HandleBox* box)
    {
        IntPtr pHash2 = new IntPtr(*(int*)box);
        GCHandle tb2 = (GCHandle)pHash2;
        return (Hashtable)tb2.Target;
    }

    internal static unsafe Hashtable ReadHandleBoxTarget(HandleBox* box)
    {
        IntPtr pHash2 = new IntPtr(*(int*)box);
        GCHandle tb2 = (GCHandle)pHash2;
        return (Hashtable)tb2.Target;
    }

    #endregion
}
