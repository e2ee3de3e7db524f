/*
 * Exercises Module1's native-style helpers directly: code page conversion into low memory, a raw
 * three-pointer vector and the icons of the forms. Parallel runs are disabled for the whole
 * assembly because Workshop changes the environment variable, the current folder and the static
 * singletons that every test class shares.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WorkshopInstaller.Tests
{
    public unsafe class NativeRuntimeTests
    {
        [Fact]
        public void CodePageToUnicodeConvertsUtf8IntoTheLowHeap()
        {
            fixed (byte* title = System.Text.Encoding.UTF8.GetBytes("Škoda Fábia – Ülkü\0"), empty = new byte[1])
            {
                // 65001 is the UTF-8 code page. The result is a new wide string that is released
                // with Module1.Free, and an empty input still yields a terminating NUL.
                char* converted = Module1.CodePageToUnicode(65001, (sbyte*)title);
                Assert.Equal("Škoda Fábia – Ülkü", new string(converted));
                // The address must lie below 0x80000000, since these structures keep pointers in
                // 4-byte ints.
                Assert.True((ulong)converted < 0x80000000ul);
                char* none = Module1.CodePageToUnicode(65001, (sbyte*)empty);
                Assert.Equal('\0', *none);
                Module1.Free(converted);
                Module1.Free(none);
            }
            Assert.True(Module1.CodePageToUnicode(65001, null) == null);
        }

        [Fact]
        public void VectorGrowsPastItsCapacityWithItsElementsIntact()
        {
            // The 12 bytes hold begin, end and capacity-end pointers at offsets 0, 4 and 8.
            // VectorInit must run before the first push.
            std.vector* vector = (std.vector*)Module1.@new(12u);
            Module1.VectorInit(vector);
            int capacity = 0;
            int grown = 0;
            for (int i = 1; i <= 100; i++)
            {
                // The values i * 16 are never dereferenced; they only mark each element's
                // position.
                global::CWorkshopItem* item = (global::CWorkshopItem*)(i * 16);
                Module1.VectorPushBack(vector, &item);
                int newCapacity = *(int*)((byte*)vector + 8) - *(int*)vector >> 2;
                grown += (newCapacity != capacity) ? 1 : 0;
                capacity = newCapacity;
            }
            Assert.Equal(100, *(int*)((byte*)vector + 4) - *(int*)vector >> 2);
            // The capacity must change more than five times over 100 pushes. Growing the storage
            // must keep every element in its order.
            Assert.True(grown > 5 && capacity >= 100);
            for (int i = 0; i < 100; i++)
            {
                Assert.Equal((i + 1) * 16, ((int*)*(int*)vector)[i]);
            }
            Module1.VectorTidy(vector);
            Assert.Equal(0, *(int*)vector);
        }

        [Fact]
        public void EveryFormOpensWithItsIcon()
        {
            using (DialogForm dialog = new DialogForm())
            using (InstallForm install = new InstallForm())
            using (LoadingForm loading = new LoadingForm())
            using (ManagerForm manager = new ManagerForm())
            {
                Assert.NotNull(dialog.Icon);
                Assert.NotNull(install.Icon);
                Assert.NotNull(loading.Icon);
                Assert.Equal(16, manager.Icon.Width);
            }
        }
    }
}
