// Stand-in for the C runtime functions that part 002's C++ half calls. operator new hands out blocks of a
// region reserved below 2 GB with mmap (MAP_32BIT), so that every native pointer fits the code's 4-byte
// slots; delete keeps a freed block for the next new of its size; memmove_s checks its sizes as the CRT does.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Stubs
{
    public static unsafe class Crt
    {
        const int PROT_READ = 1, PROT_WRITE = 2, MAP_PRIVATE = 2, MAP_ANONYMOUS = 0x20, MAP_32BIT = 0x40;
        const long RegionSize = 256L << 20;
        const int Header = 16;
        const int EINVAL = 22, ERANGE = 34;

        [DllImport("libc", SetLastError = true)]
        static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

        static readonly object gate = new object();
        static readonly Dictionary<uint, Stack<IntPtr>> freeBlocks = new Dictionary<uint, Stack<IntPtr>>();
        static byte* next;
        static byte* end;

        /// <summary>operator new: a block of at least size bytes, 16-byte aligned, its size kept just before it.</summary>
        public static void* @new(uint size)
        {
            uint rounded = Math.Max(16u, (size + 15u) & ~15u);
            lock (gate)
            {
                if (freeBlocks.TryGetValue(rounded, out Stack<IntPtr> blocks) && blocks.Count > 0)
                    return (void*)blocks.Pop();
                if (next == null)
                {
                    IntPtr region = mmap(IntPtr.Zero, (UIntPtr)(ulong)RegionSize, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, IntPtr.Zero);
                    if (region == new IntPtr(-1))
                        throw new OutOfMemoryException("mmap: error " + Marshal.GetLastWin32Error());
                    next = (byte*)region;
                    end = next + RegionSize;
                }
                if (next + Header + rounded > end)
                    throw new OutOfMemoryException();
                byte* block = next + Header;
                *(uint*)next = rounded;
                next = block + rounded;
                return block;
            }
        }

        /// <summary>operator delete: null is ignored, as in C++.</summary>
        public static void delete(void* block)
        {
            if (block == null)
                return;
            uint size = *(uint*)((byte*)block - Header);
            lock (gate)
            {
                if (!freeBlocks.TryGetValue(size, out Stack<IntPtr> blocks))
                    freeBlocks[size] = blocks = new Stack<IntPtr>();
                blocks.Push((IntPtr)block);
            }
        }

        /// <summary>memmove_s: copies count bytes (the ranges may overlap); 0, or EINVAL for a null pointer and
        /// ERANGE when count exceeds destSize, in which cases the destination is cleared.</summary>
        public static int memmove_s(void* dest, uint destSize, void* src, uint count)
        {
            if (count == 0)
                return 0;
            if (dest == null)
                return EINVAL;
            if (src == null || count > destSize)
            {
                for (uint i = 0; i < destSize; i++)
                    ((byte*)dest)[i] = 0;
                return src == null ? EINVAL : ERANGE;
            }
            byte* to = (byte*)dest, from = (byte*)src;
            if (to > from && to < from + count)
                for (uint i = count; i-- > 0;)
                    to[i] = from[i];
            else
                for (uint i = 0; i < count; i++)
                    to[i] = from[i];
            return 0;
        }
    }
}
