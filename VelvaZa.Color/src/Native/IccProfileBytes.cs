/*
 * Reads an ICC profile file into memory under a byte cap and returns the bytes with their
 * lowercase hex SHA-256. The size is checked twice: once against the reported stream length before
 * allocating, and again as each chunk is copied, so a file that grows during the read still fails
 * with InvalidDataException.
 */
using System.IO;
using System.Runtime;
using System.Security.Cryptography;

namespace VelvaZa.Color.Native;

/// <summary>Bounds retained ICC bytes rather than trusting platform metadata.</summary>
internal static class IccProfileBytes
{
    internal const int MaximumBytes = 32 * 1_048_576;

    internal static (byte[] Bytes, string Sha256) Read(string path, int maximum = MaximumBytes)
    {
        using var input = new FileStream(
            path,
            FileMode.Open,
            FileAccess.Read,
            FileShare.Read);
        if (input.Length > maximum)
            throw new InvalidDataException("ICC profile exceeds the resource byte budget");
        // The cast to int holds because Length was just checked against maximum, which is an int;
        // the capacity is only an initial size.
        using var memory = new MemoryStream((int)input.Length);
        var buffer = new byte[65_536];
        int count;
        while ((count = input.Read(buffer)) != 0)
        {
            if (memory.Length + count > maximum)
                throw new InvalidDataException("ICC profile exceeds the resource byte budget");
            memory.Write(buffer, 0, count);
        }

        var bytes = memory.ToArray();
        return (bytes, Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant());
    }
}
