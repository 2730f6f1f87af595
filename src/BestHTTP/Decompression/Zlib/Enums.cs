namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// These are three framings of deflate data: ZLIB adds a zlib header and checksum, GZIP adds a
    /// gzip header and trailer, and DEFLATE is raw.
    /// </summary>
    internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }

    /// <summary>
    /// The compression strategy.
    /// 
    /// <para>
    /// Higher-level code will want to specify  <c>Default</c>.
    /// </para>
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// This parametr is used for normal, default compression.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Use this parameter when the compressed data consists mainly of small
        /// values with a somewhat random distribution. In this case, the
        /// compression algorithm is tuned to compress small values more effectively.
        /// </summary>
        Filtered = 1,

        /// <summary>
        /// Use this parameter to force Huffman encoding only (no string matching).
        /// </summary>
        HuffmanOnly = 2,
    }

    /// <summary>
    /// The compression mode.
    /// </summary>
    public enum CompressionMode
    {
        /// <summary>
        /// Used to specify that the stream should should compress the underlying data
        /// as it is written.
        /// </summary>
        Compress,

        /// <summary>
        /// Used to specify that the stream should should decompress the underlying data
        /// as it is read.
        /// </summary>
        Decompress
    }

    /// <summary>
    /// The order follows zlib's flush levels, from no flush (0) through partial, sync and full up
    /// to finish (4). None is the default.
    /// </summary>
    public enum FlushType
    {
        /// <summary>
        /// Reads all available input and flushes all pending output.
        /// </summary>
        None = 0,

        /// <summary>
        /// Partial flush.
        /// </summary>
        Partial,

        /// <summary>
        /// Synchronize.  
        /// n/a - Z_SYNC_FLUSH used in this implementation.
        /// </summary>
        Sync,

        /// <summary>
        /// Full flush.  
        /// n/a - Z_FULL_FLUSH used in this implementation.
        /// </summary>
        Full,

        /// <summary>
        /// Finish handling data.
        /// </summary>
        Finish
    }

    /// <summary>
    /// Result of one compression step. The caller uses it to decide whether to supply more input or
    /// output, or to stop.
    /// </summary>
    internal enum BlockState
    {
        NeedMore,     // block not completed, need more input or more output
        BlockDone,    // block flush performed
        FinishStarted,// finish started, need only more output at next deflate
        FinishDone    // finish done, accept no more input or output
    }

    /// <summary>
    /// Store copies data uncompressed. Fast and Slow are deflate's two match-search strategies,
    /// trading speed for ratio.
    /// </summary>
    internal enum DeflateFlavor { Store, Fast, Slow };
}
