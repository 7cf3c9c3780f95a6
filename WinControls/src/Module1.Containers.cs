using System;
using System.Runtime.InteropServices;
using CppRuntime;
using MixerFront;

internal partial class Module1
{
    // Module statics that their atexit resets clear (ClearFirstRoot, ClearSecondRoot, ResetNativeHandle,
    // ClearRootHandle).
    internal static IntPtr firstRoot;

    internal static IntPtr secondRoot;

    internal static IntPtr nativeHandle;

    internal static IntPtr rootHandle;

    #region Length errors and allocators

    /// <summary>
    /// vector::_Xlen, the length error of every vector here: the requested count passes max_size.
    /// </summary>
    internal static void ThrowLengthError()
    {
        throw new InvalidOperationException("vector<T> too long");
    }

    // vector<EnableState>::_Xlen
    internal static void ThrowEnableStateLengthError()
    {
        ThrowLengthError();
    }

    // vector<ITooltipFormatter*>::_Xlen
    internal static void ThrowFormatterLengthError()
    {
        ThrowLengthError();
    }

    // vector<uint>::_Xlen
    internal static void ThrowUIntLengthError()
    {
        ThrowLengthError();
    }

    // vector<gcroot<ActiveBackerToolbarButton^>>::_Xlen
    internal static void ThrowToolbarButtonLengthError()
    {
        ThrowLengthError();
    }

    /// <summary>
    /// allocator::allocate: operator new for count elements of elementSize bytes; a byte count past 32
    /// bits is bad_alloc.
    /// </summary>
    private static unsafe void* AllocateArray(uint count, uint elementSize)
    {
        if (count != 0u && uint.MaxValue / count < elementSize)
        {
            throw new OutOfMemoryException();
        }
        return @new(count * elementSize);
    }

    internal static unsafe IMixerStrip** AllocateElements(StripPointerAllocator* allocator, uint count)
    {
        return (IMixerStrip**)AllocateArray(count, 4u);
    }

    internal static unsafe EnableState* AllocateEnableStates(EnableStateAllocator* allocator, uint count)
    {
        return (EnableState*)AllocateArray(count, 16u);
    }

    internal static unsafe ITooltipFormatter** AllocateFormatters(FormatterAllocator* allocator, uint count)
    {
        return (ITooltipFormatter**)AllocateArray(count, 4u);
    }

    internal static unsafe uint* AllocateUInts(UIntAllocator* allocator, uint count)
    {
        return (uint*)AllocateArray(count, 4u);
    }

    internal static unsafe HandleSlot* AllocateHandleSlots(HandleSlotAllocator* allocator, uint count)
    {
        return (HandleSlot*)AllocateArray(count, 4u);
    }

    #endregion

    #region Vectors

    /// <summary>
    /// vector&lt;double&gt;::resize(n, val): first +4, last +8, end of storage +12. Growing past the
    /// capacity moves the values to a block half as large again (or n, if that is more).
    /// </summary>
    internal static unsafe void ResizeDoubles(DoubleVector* vector, uint _Newsize, double _Val)
    {
        int first = *(int*)((nint)vector + 4);
        int last = *(int*)((nint)vector + 8);
        uint size = (uint)(last - first >> 3);
        if (size < _Newsize)
        {
            uint count = _Newsize - size;
            if (536870911u - size < count)
            {
                ThrowLengthError();
            }
            uint capacity = first == 0 ? 0u : (uint)(*(int*)((nint)vector + 12) - first >> 3);
            if (capacity < _Newsize)
            {
                capacity = 536870911u - capacity / 2 < capacity ? 0u : capacity + capacity / 2;
                if (capacity < _Newsize)
                {
                    capacity = _Newsize;
                }
                double* block = (double*)AllocateArray(capacity, 8u);
                if (size > 0u)
                {
                    memmove_s((void*)block, size * 8u, (void*)first, size * 8u);
                }
                for (uint i = size; i < _Newsize; i++)
                {
                    block[i] = _Val;
                }
                if (first != 0)
                {
                    delete((void*)first);
                }
                *(int*)((nint)vector + 4) = (int)block;
                *(int*)((nint)vector + 8) = (int)block + (int)(_Newsize * 8u);
                *(int*)((nint)vector + 12) = (int)block + (int)(capacity * 8u);
            }
            else
            {
                double* slot = (double*)last;
                for (uint i = 0u; i < count; i++)
                {
                    slot[i] = _Val;
                }
                *(int*)((nint)vector + 8) = last + (int)(count * 8u);
            }
        }
        else if (_Newsize < size)
        {
            *(int*)((nint)vector + 8) = first + (int)(_Newsize * 8u);
        }
    }

    /// <summary>
    /// vector&lt;State&gt;::clear(): states need no destruction, so last goes back to first and the storage
    /// stays.
    /// </summary>
    internal static unsafe void ClearStates(ControlFlagBlock* vector)
    {
        *(int*)((nint)vector + 8) = *(int*)((nint)vector + 4);
    }

    /// <summary>
    /// vector&lt;State&gt;::_Buy(n): an empty vector with room for n 4-byte states; false for 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool BuyStates(ControlFlagBlock* vector, uint _Capacity)
    {
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        *(int*)((nint)vector + 12) = 0;
        if (_Capacity == 0u)
        {
            return false;
        }
        if (1073741823u < _Capacity)
        {
            ThrowLengthError();
        }
        EnableState.State* block = (EnableState.State*)AllocateArray(_Capacity, 4u);
        *(int*)((nint)vector + 4) = (int)block;
        *(int*)((nint)vector + 8) = (int)block;
        *(int*)((nint)vector + 12) = (int)_Capacity * 4 + (int)block;
        return true;
    }

    /// <summary>
    /// vector&lt;State&gt;::_Ucopy: copies [_First, _Last) into the raw storage at _Ptr and returns the new
    /// end.
    /// </summary>
    internal static unsafe EnableState.State* UninitializedCopyStates(ControlFlagBlock* vector, EnableState.State* _First, EnableState.State* _Last, EnableState.State* _Ptr)
    {
        return CopyStates(_First, _Last, _Ptr);
    }

    /// <summary>
    /// Copy-constructs the vector&lt;State&gt; (an EnableState record) at vector from _Right.
    /// </summary>
    internal static unsafe ControlFlagBlock* InitStateVector(ControlFlagBlock* vector, ControlFlagBlock* _Right)
    {
        int rightFirst = *(int*)((nint)_Right + 4);
        int rightLast = *(int*)((nint)_Right + 8);
        if (BuyStates(vector, (uint)(rightLast - rightFirst >> 2)))
        {
            *(int*)((nint)vector + 8) = (int)UninitializedCopyStates(vector, (EnableState.State*)rightFirst, (EnableState.State*)rightLast, (EnableState.State*)(*(int*)((nint)vector + 4)));
        }
        return vector;
    }

    /// <summary>
    /// vector&lt;State&gt;::_Construct_n(n, val): n copies of *_Val.
    /// </summary>
    internal static unsafe void InitStateVector(ControlFlagBlock* vector, uint _Count, EnableState.State* _Val)
    {
        if (BuyStates(vector, _Count))
        {
            int first = *(int*)((nint)vector + 4);
            FillInts((int*)first, _Count, (int*)_Val);
            *(int*)((nint)vector + 8) = first + (int)(_Count * 4u);
        }
    }

    /// <summary>
    /// vector&lt;ITooltipFormatter*&gt;::resize(n, val): new slots take _Val; growing past the capacity moves
    /// the slots to a block half as large again (or n, if that is more).
    /// </summary>
    internal static unsafe void ResizeHandleTable(HandleTable* table, uint _Newsize, ITooltipFormatter* _Val)
    {
        uint size = HandleTableSize(table);
        ITooltipFormatter** first = (ITooltipFormatter**)(*(int*)((nint)table + 4));
        ITooltipFormatter** last = (ITooltipFormatter**)(*(int*)((nint)table + 8));
        if (size < _Newsize)
        {
            uint count = _Newsize - size;
            if (HandleTableMaxSize(table) - size < count)
            {
                ThrowFormatterLengthError();
            }
            uint capacity = HandleTableCapacity(table);
            if (capacity < _Newsize)
            {
                uint oldCapacity = capacity;
                capacity = HandleTableMaxSize(table) - capacity / 2 < capacity ? 0u : capacity + capacity / 2;
                if (capacity < _Newsize)
                {
                    capacity = _Newsize;
                }
                ITooltipFormatter** block = AllocateFormatters((FormatterAllocator*)table, capacity);
                ITooltipFormatter** end = FillFormatters(table, MoveFormatters(table, first, last, block), count, &_Val);
                if (first != null)
                {
                    DestroyFormatterRange(table, first, last);
                    DeallocateFormatters((FormatterAllocator*)table, first, oldCapacity);
                }
                *(int*)((nint)table + 4) = (int)block;
                *(int*)((nint)table + 8) = (int)end;
                *(int*)((nint)table + 12) = (int)block + (int)(capacity * 4u);
            }
            else
            {
                *(int*)((nint)table + 8) = (int)FillFormatters(table, last, count, &_Val);
            }
        }
        else if (_Newsize < size)
        {
            ITooltipFormatter** newLast = GetFormatterAt(table, _Newsize);
            DestroyFormatterRange(table, newLast, last);
            *(int*)((nint)table + 8) = (int)newLast;
        }
    }

    /// <summary>
    /// vector&lt;IMixerStrip*&gt;::_Insert of the forward range [_First, _Last) before _Where. Each iterator
    /// is the element address in its first 4 bytes.
    /// </summary>
    internal static unsafe void InsertRangeWithTag(StdVectorBase* vector, VectorConstIterator _Where, VectorIterator _First, VectorIterator _Last, forward_iterator_tag tag)
    {
        int* fields = (int*)vector;
        IMixerStrip** position = (IMixerStrip**)(*(int*)&_Where);
        IMixerStrip** first = (IMixerStrip**)(*(int*)&_First);
        IMixerStrip** last = (IMixerStrip**)(*(int*)&_Last);
        uint count = (uint)(((int)last - (int)first) >> 2);
        uint size = GetVectorSize(vector);
        // Despite its name, GetVectorFreeCapacity gives the whole capacity.
        uint capacity = GetVectorFreeCapacity(vector);
        StripPointerAllocator* allocator = (StripPointerAllocator*)vector;

        if (count == 0u)
        {
            return;
        }
        if (GetVectorMaxSize(vector) - size < count)
        {
            ThrowLengthError();
        }
        if (capacity < size + count)
        {
            // Not enough room: build prefix, new range and suffix in a block half as large again.
            uint oldCapacity = capacity;
            capacity = GetVectorMaxSize(vector) - capacity / 2 < capacity ? 0u : capacity + capacity / 2;
            if (capacity < size + count)
            {
                capacity = size + count;
            }
            IMixerStrip** block = AllocateElements(allocator, capacity);
            IMixerStrip** oldFirst = (IMixerStrip**)fields[1];
            IMixerStrip** oldLast = (IMixerStrip**)fields[2];
            IMixerStrip** next = CopyElements(oldFirst, position, block, allocator);
            next = CopyElements(first, last, next, allocator);
            CopyElements(position, oldLast, next, allocator);
            if (oldFirst != null)
            {
                DestroyRange(vector, oldFirst, oldLast);
                DeallocateElements(allocator, oldFirst, oldCapacity);
            }
            fields[3] = (int)block + (int)(capacity * 4u);
            fields[2] = (int)block + (int)((size + count) * 4u);
            fields[1] = (int)block;
        }
        else
        {
            // The range fits: it is set aside (it may lie in this vector), the tail moves up by count and
            // the range fills the gap. (ReverseElements would move pointer-sized elements, not 4-byte slots.)
            IMixerStrip** saved = AllocateElements(allocator, count);
            CopyElements(first, last, saved, allocator);
            IMixerStrip** oldLast = (IMixerStrip**)fields[2];
            IMixerStrip** newLast = CopyElements(position, oldLast, (IMixerStrip**)((int)position + (int)(count * 4u)), allocator);
            CopyElements(saved, (IMixerStrip**)((int)saved + (int)(count * 4u)), position, allocator);
            DeallocateElements(allocator, saved, count);
            fields[2] = (int)newLast;
        }
    }

    #endregion

    #region map<uint, gcroot<String^>>

    // Tree links are 4-byte slots in the node: left +0, parent +4, right +8 (NodeLeft, NodeParent,
    // NodeRight); the head node's left, parent and right are the leftmost node, the root and the
    // rightmost node. The key compare lives at +0 of the tree.
    private static unsafe StringTree._Node* ReadNodeSlot(StringTree._Node** slot)
    {
        return (StringTree._Node*)(*(int*)slot);
    }

    /// <summary>
    /// ~map / _Tidy: erases every node (freeing its string handle), then frees the head node.
    /// </summary>
    internal static unsafe void TidyMap(StringMap* map)
    {
        StringTree._Node* head = (StringTree._Node*)(*(int*)((byte*)map + 4));
        if (head != null)
        {
            EraseSubtree(map, ReadNodeSlot(MapRoot(map)));
            DeallocateNode((StringNodeAllocator*)map, head, 1u);
        }
        *(int*)((byte*)map + 4) = 0;
        *(int*)((byte*)map + 8) = 0;
    }

    /// <summary>
    /// _Tree::_Lbound: the first node whose key is not less than *_Keyval, or the head node.
    /// </summary>
    internal static unsafe StringTree._Node* MapLowerBoundNode(StringMap* map, uint* _Keyval)
    {
        StringTree._Node* bound = (StringTree._Node*)(*(int*)((byte*)map + 4));
        StringTree._Node* node = ReadNodeSlot(MapRoot(map));
        while (*NodeIsNil(node) == 0)
        {
            if (KeyLess((StringMapCompare*)map, NodeKey(node), _Keyval))
            {
                node = ReadNodeSlot(NodeRight(node));
            }
            else
            {
                bound = node;
                node = ReadNodeSlot(NodeLeft(node));
            }
        }
        return bound;
    }

    /// <summary>
    /// const_iterator::_Inc: the in-order successor; end() stays end().
    /// </summary>
    internal static unsafe void MapIteratorIncrement(StringMap.const_iterator* iterator)
    {
        StringTree._Node* node = (StringTree._Node*)(*(int*)iterator);
        if (*NodeIsNil(node) != 0)
        {
            return;
        }
        StringTree._Node* right = ReadNodeSlot(NodeRight(node));
        if (*NodeIsNil(right) == 0)
        {
            node = right;
            while (*NodeIsNil(ReadNodeSlot(NodeLeft(node))) == 0)
            {
                node = ReadNodeSlot(NodeLeft(node));
            }
        }
        else
        {
            StringTree._Node* parent;
            while (*NodeIsNil(parent = ReadNodeSlot(NodeParent(node))) == 0 && node == ReadNodeSlot(NodeRight(parent)))
            {
                node = parent;
            }
            node = parent;
        }
        *(int*)iterator = (int)node;
    }

    /// <summary>
    /// const_iterator::_Dec: the in-order predecessor; end() steps back to the rightmost node.
    /// </summary>
    internal static unsafe void MapIteratorDecrement(StringMap.const_iterator* iterator)
    {
        StringTree._Node* node = (StringTree._Node*)(*(int*)iterator);
        if (*NodeIsNil(node) != 0)
        {
            node = ReadNodeSlot(NodeRight(node));
        }
        else if (*NodeIsNil(ReadNodeSlot(NodeLeft(node))) == 0)
        {
            node = ReadNodeSlot(NodeLeft(node));
            while (*NodeIsNil(ReadNodeSlot(NodeRight(node))) == 0)
            {
                node = ReadNodeSlot(NodeRight(node));
            }
        }
        else
        {
            StringTree._Node* parent;
            while (*NodeIsNil(parent = ReadNodeSlot(NodeParent(node))) == 0 && node == ReadNodeSlot(NodeLeft(parent)))
            {
                node = parent;
            }
            node = parent;
        }
        *(int*)iterator = (int)node;
    }

    #endregion

    #region String tokens

    // The process's string manager holds no state of its own here: a StringToken is a gcroot<String^>,
    // the 4-byte cookie of a handle to its text (as NativeContext is), and 0 is the empty token.
    private static unsafe StringManager* theStringManager;

    internal static unsafe StringManager* GetStringManager()
    {
        if (theStringManager == null)
        {
            theStringManager = (StringManager*)@new(4u);
            *(int*)theStringManager = 0;
        }
        return theStringManager;
    }

    /// <summary>
    /// Stores str[0..len) as the text of *tok.
    /// </summary>
    internal static unsafe void SetTokenText(StringManager* manager, StringToken* tok, char* str, uint len)
    {
        string text = str != null ? new string(str, 0, (int)len) : string.Empty;
        if (*(int*)tok == 0)
        {
            InitStringHandle((NativeContext*)tok, text);
        }
        else
        {
            SetStringHandle((NativeContext*)tok, text);
        }
    }

    /// <summary>
    /// Copies the text of *tok into buf, whose size in characters *len gives, with a terminating 0 (as
    /// wcscpy_s does), and sets *len to the text's length. False, with buf emptied, when the token has no
    /// text or buf cannot hold it; *len then gives the length needed (0 for no text).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CopyTokenText(StringManager* manager, StringToken* tok, char* buf, uint* len)
    {
        string text = *(int*)tok != 0 ? GetStringHandle((NativeContext*)tok) : null;
        uint capacity = *len;
        if (text == null || buf == null || capacity <= (uint)text.Length)
        {
            if (buf != null && capacity != 0u)
            {
                buf[0] = '\0';
            }
            *len = text == null ? 0u : (uint)text.Length;
            return false;
        }
        for (int i = 0; i < text.Length; i++)
        {
            buf[i] = text[i];
        }
        buf[text.Length] = '\0';
        *len = (uint)text.Length;
        return true;
    }

    /// <summary>
    /// StringToken::operator=: *dst gets its own handle to *src's text; an empty source empties *dst.
    /// </summary>
    internal static unsafe void AssignStringToken(StringToken* dst, StringToken* src)
    {
        if (dst == src)
        {
            return;
        }
        if (*(int*)src == 0)
        {
            DestroyStringToken(dst);
        }
        else if (*(int*)dst == 0)
        {
            InitStringHandle((NativeContext*)dst, GetStringHandle((NativeContext*)src));
        }
        else
        {
            SetStringHandle((NativeContext*)dst, (NativeContext*)src);
        }
    }

    /// <summary>
    /// ~StringToken: frees the token's handle and leaves the token empty.
    /// </summary>
    internal static unsafe void DestroyStringToken(StringToken* tok)
    {
        if (*(int*)tok != 0)
        {
            FreeStringHandle((NativeContext*)tok);
        }
    }

    /// <summary>
    /// Reference to slot string nSlot: grows the vector&lt;StringToken&gt; at +72 (first +76, last +80, end
    /// +84) with empty tokens so the slot exists, as GetSlotValueRef does for the values at +56. A
    /// negative slot is slot 0.
    /// </summary>
    internal static unsafe StringToken* GetSlotStringRef(CommonDataObject* data, int nSlot)
    {
        StringTokenVector* tokens = (StringTokenVector*)((nint)data + 72);
        int index = nSlot < 0 ? 0 : nSlot;
        if ((*(int*)((nint)tokens + 8) - *(int*)((nint)tokens + 4) >> 2) <= index)
        {
            GrowStringTokens(tokens, (uint)(index + 1));
        }
        return GetStringTokenAt(tokens, (uint)index);
    }

    /// <summary>
    /// Grows a vector&lt;StringToken&gt; to _Newsize with empty tokens. A token is just its id, so moving
    /// the tokens to a larger block is a plain copy.
    /// </summary>
    private static unsafe void GrowStringTokens(StringTokenVector* vector, uint _Newsize)
    {
        int first = *(int*)((nint)vector + 4);
        int last = *(int*)((nint)vector + 8);
        uint size = (uint)(last - first >> 2);
        if (_Newsize <= size)
        {
            return;
        }
        if (1073741823u < _Newsize)
        {
            ThrowLengthError();
        }
        uint capacity = first == 0 ? 0u : (uint)(*(int*)((nint)vector + 12) - first >> 2);
        if (capacity < _Newsize)
        {
            capacity = 1073741823u - capacity / 2 < capacity ? 0u : capacity + capacity / 2;
            if (capacity < _Newsize)
            {
                capacity = _Newsize;
            }
            int block = (int)AllocateArray(capacity, 4u);
            if (size > 0u)
            {
                memmove_s((void*)block, size * 4u, (void*)first, size * 4u);
            }
            if (first != 0)
            {
                delete((void*)first);
            }
            first = block;
            last = block + (int)(size * 4u);
            *(int*)((nint)vector + 4) = block;
            *(int*)((nint)vector + 12) = block + (int)(capacity * 4u);
        }
        int newLast = first + (int)(_Newsize * 4u);
        for (int slot = last; slot != newLast; slot += 4)
        {
            *(int*)slot = 0;
        }
        *(int*)((nint)vector + 8) = newLast;
    }

    #endregion
}
