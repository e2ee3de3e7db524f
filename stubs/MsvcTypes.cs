// Stand-in for the types of Microsoft's C++ runtime that src/Module1.cs uses. They are opaque
// blocks of the sizes of the 32-bit layouts that Module1 reads by offset (pointers in 4 bytes);
// the functions that work on them are in MsvcRuntime.cs.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _Mbstatet { }

[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct _iobuf { }

// +0 code page, +4 locale name.
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _Collvec { }

[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct kv { }

namespace std
{
    // Narrow string: characters inline at +0 (15 and a terminator) or, from capacity 16 on, on
    // the heap behind the pointer at +0; size +16, capacity +20.
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct @string { }

    // Wide strings: as @string, on the heap from capacity 8 on.
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct wstring { }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct wstring_val { }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct string_val { }

    // Vectors: begin +0, end +4, end of storage +8.
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct vector { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct vector_val { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct compressed_pair { }

    // Allocator (stateless).
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct allocator { }

    // Stream buffer: get area first +4, next +8, end +12; put area +16, +20, +24.
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal struct streambuf { }

    // File buffer: a stream buffer, then converter +56, putback byte +60, FILE* +76, saved get
    // area +80/+84.
    [StructLayout(LayoutKind.Sequential, Size = 88)]
    internal struct filebuf
    {
        internal enum _Initfl
        {
            _Openfl = 1
        }
    }

    // Input file stream: its file buffer starts at +16, so the FILE* is at +92.
    [StructLayout(LayoutKind.Sequential, Size = 104)]
    internal struct ifstream { }

    // Regex traits: ctype +0, collate +4, locale +8.
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct regex_traits { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ng { }

    // Collate facet: a facet (+4 references), its _Collvec at +8.
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct collate { }

    // Stream position: offset +0, base +8.
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct fpos { }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct nq { }

    // Facet holders: the facet pointer at +0.
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct nr { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct nt { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ns { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hk { }

    // Iterators: the pointer at +0.
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct string_iterator { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct string_const_iterator { }

    // A locale: its implementation at +0 (references +4, ctype +8, collate +12, codecvt +16);
    // 0 is the classic locale.
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct locale { }

    // Facets: +4 references; a codecvt has its "always no conversion" byte at +8.
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct _Facet_base { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct codecvt_base { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct codecvt { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct codecvt_utf8 { }

    // Regex: its pattern (NUL-terminated UTF-8) behind the pointer at +0.
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct regex { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct db { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct forward_iterator_tag { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Equal_allocators { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Zero_then_variadic_args_t { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Container_base0 { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct go { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct ee { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct gn { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct hm { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct hn { }
}

namespace std.regex_constants
{
    internal enum match_flag_type
    {
        match_any = 1
    }
}
