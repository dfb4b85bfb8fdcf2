/*
 * Plain field holder for a picture fill: integer offsets and scales, flip and alignment text, a
 * relationship id, a file name, and raw bytes with their size.
 */
using System;

namespace JalvoRia.Xlsx
{
    internal class XlsxDrawBlipFill
    {
        internal int tx;
        internal int ty;
        internal int sx;
        internal int sy;
        internal string flip;
        internal string algn;
        internal string r_embed;
        internal String fileName;
        internal byte[] entry;
        internal uint size;
    }
}
