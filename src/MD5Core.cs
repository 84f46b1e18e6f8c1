using System;
using System.Security.Cryptography;

public sealed class MD5Core
{
	#region Constructor

	/// <summary>
	/// Hidden default constructor
	/// </summary>
	MD5Core() {}

	#endregion

	#region Static Functions

	#region Strings

	#region GetHash

	/// <summary>
	/// Get Hash
	/// </summary>
	/// <param name="StringToConvert">String to get hash from</param>
	/// <param name="ToEncoding">Encoding to use</param>
	/// <returns>Hash of string</returns>
	public static byte[] GetHash(string StringToConvert, System.Text.Encoding ToEncoding)
	{
		if (StringToConvert == null)
			throw new System.ArgumentNullException("StringToConvert", "String to convert can't be null");
		if (ToEncoding == null)
			throw new System.ArgumentNullException("ToEncoding", "Encoding can't be null");

		byte[] Data = ToEncoding.GetBytes(StringToConvert);
		return GetHash(Data);
	}

	/// <summary>
	/// Get Hash
	/// </summary>
	/// <param name="StringToConvert">String to get hash of</param>
	/// <returns>Hash of string using UTF8 encoding</returns>
	public static byte[] GetHash(string StringToConvert)
	{
		return GetHash(StringToConvert, new System.Text.UTF8Encoding());
	}

	#endregion

	#region GetHashString

	/// <summary>
	/// Get hash string
	/// </summary>
	/// <param name="Input">Byte array to get hash of</param>
	/// <returns>Hash of byte array as hex string</returns>
	public static string GetHashString(byte[] Input)
	{
		if (Input == null)
			throw new System.ArgumentNullException("Input", "String to convert can't be null");

		// BitConverter gives pairs like "A1-B2"; removing the dashes leaves 32 uppercase hex
		// characters.
		string HashString = System.BitConverter.ToString(GetHash(Input));
		HashString = HashString.Replace("-", String.Empty);
		return HashString;
	}

	/// <summary>
	/// Get hash string
	/// </summary>
	/// <param name="StringToConvert">String to get hash of</param>
	/// <param name="ToEncoding">Encoding to use</param>
	/// <returns>Hash of string</returns>
	public static string GetHashString(string StringToConvert, System.Text.Encoding ToEncoding)
	{
		if (StringToConvert == null)
			throw new System.ArgumentNullException("StringToConvert", "String to convert can't be null");
		if (ToEncoding == null)
			throw new System.ArgumentNullException("ToEncoding", "Encoding can't be null");

		byte[] Data = ToEncoding.GetBytes(StringToConvert);
		return GetHashString(Data);
    }

    /// <summary>
    /// Get hash string
    /// </summary>
    /// <param name="StringToConvert">String to get hash from</param>
    /// <returns>String hash using UTF8 encoding</returns>
    public static string GetHashString(string StringToConvert)
    {
        return GetHashString(StringToConvert, new System.Text.UTF8Encoding());
    }

    #endregion

    #endregion

    #region Byte Array

    /// <summary>
    /// Computes the 128 bit Hash.
    /// </summary>
    /// <param name="Input">Input byte array</param>
    /// <returns>128 bit Hash of Byte Array</returns>
    public static byte[] GetHash(byte[] Input)
	{
		if (Input == null)
			throw new System.ArgumentNullException("Input", "Input can't be null.");

		// These four words are the standard MD5 initial state; any other start value gives a
		// digest that won't match other MD5 implementations.
		S state;
		state.State0 = (uint)0x67452301;
		state.State1 = (uint)0xefcdab89;
		state.State2 = (uint)0x98badcfe;
		state.State3 = (uint)0x10325476;
		int Index = 0;
		// Whole 64-byte blocks are compressed here; the loop stops with Index at the first byte of
		// the partial tail, which is 0 to 63 bytes long.
		for (Index = 0; Index <= Input.Length - 64; Index += 64)
		{
			GetHash(Input, ref state, Index);
		}
		// The bit length is taken as a long so inputs over 256 MB don't overflow; e.g. a 3-byte
		// input gives Index 0, a tail of 3 and a length of 24.
		return GetHash(Input, Index, Input.Length - Index, state, Input.Length * 8L);
	}

	/// <summary>
	/// Creates the hash value itself
	/// </summary>
	/// <param name="inputBuffer">Input byte array</param>
	/// <param name="startIndex">Start index in byte array</param>
	/// <param name="inputCount">Number of bytes in byte array to process</param>
	/// <param name="state">Start State</param>
	/// <param name="length">Original length of message</param>
	/// <returns>128 bit hash</returns>
	internal static byte[] GetHash(byte[] inputBuffer, int startIndex, int inputCount, S state, long length)
	{
		// The tail is at most 63 bytes, so it and the 0x80 marker always fit in one fresh,
		// zero-filled 64-byte block.
		byte[] Padding = new byte[64];
		// BitConverter uses the machine's byte order; MD5 expects the length little-endian, so
		// this relies on a little-endian platform.
		byte[] Bits = BitConverter.GetBytes(length);
		Array.Copy(inputBuffer, startIndex, Padding, 0, inputCount);
		Padding[inputCount] = 0x80;
		// The 8-byte length needs bytes 56 to 63. With a tail of 56 or more bytes there is no room
		// left, so a second block holding only the length is hashed.
		if (inputCount < 56)
		{
			Array.Copy(Bits, 0, Padding, 56, 8);
			GetHash(Padding, ref state, 0);
		}
		else
		{
			GetHash(Padding, ref state, 0);
			Padding = new byte[64];
			Array.Copy(Bits, 0, Padding, 56, 8);
			GetHash(Padding, ref state, 0);
		}
		// The digest is the four state words written low byte first, which is why BitConverter is
		// used on each word in order.
		byte[] Digest = new byte[16];
		byte[] Buffer = BitConverter.GetBytes(state.State0);
		Array.Copy(Buffer, 0, Digest, 0, 4);
		Buffer = BitConverter.GetBytes(state.State1);
		Array.Copy(Buffer, 0, Digest, 4, 4);
		Buffer = BitConverter.GetBytes(state.State2);
		Array.Copy(Buffer, 0, Digest, 8, 4);
		Buffer = BitConverter.GetBytes(state.State3);
		Array.Copy(Buffer, 0, Digest, 12, 4);
		return Digest;
	}

	/// <summary>
	/// Does the actual hash computation
	/// </summary>
	/// <param name="inputBuffer">64 byte array</param>
	/// <param name="state">4 element state</param>
	/// <param name="startIndex">Start index in byte array within input buffer</param>
	internal static void GetHash(byte[] inputBuffer, ref S state, int startIndex)
	{
		// The block is read as sixteen little-endian words, and it must have 64 bytes from
		// startIndex onward or indexing throws.
		uint[] x = Converter(inputBuffer, startIndex);
		uint a = state.State0;
		uint b = state.State1;
		uint c = state.State2;
		uint d = state.State3;

		// Round 1
		a = R1(a, b, c, d, x[0], 7, 0xd76aa478); /*  1 */
		d = R1(d, a, b, c, x[1], 12, 0xe8c7b756); /*  2 */
		c = R1(c, d, a, b, x[2], 17, 0x242070db); /*  3 */
		b = R1(b, c, d, a, x[3], 22, 0xc1bdceee); /*  4 */
		a = R1(a, b, c, d, x[4], 7, 0xf57c0faf); /*  5 */
		d = R1(d, a, b, c, x[5], 12, 0x4787c62a); /*  6 */
		c = R1(c, d, a, b, x[6], 17, 0xa8304613); /*  7 */
		b = R1(b, c, d, a, x[7], 22, 0xfd469501); /*  8 */
		a = R1(a, b, c, d, x[8], 7, 0x698098d8); /*  9 */
		d = R1(d, a, b, c, x[9], 12, 0x8b44f7af); /* 10 */
		c = R1(c, d, a, b, x[10], 17, 0xffff5bb1); /* 11 */
		b = R1(b, c, d, a, x[11], 22, 0x895cd7be); /* 12 */
		a = R1(a, b, c, d, x[12], 7, 0x6b901122); /* 13 */
		d = R1(d, a, b, c, x[13], 12, 0xfd987193); /* 14 */
		c = R1(c, d, a, b, x[14], 17, 0xa679438e); /* 15 */
		b = R1(b, c, d, a, x[15], 22, 0x49b40821); /* 16 */
		
		// Round 2
		a = R2(a, b, c, d, x[1], 5, 0xf61e2562); /* 17 */
		d = R2(d, a, b, c, x[6], 9, 0xc040b340); /* 18 */
		c = R2(c, d, a, b, x[11], 14, 0x265e5a51); /* 19 */
		b = R2(b, c, d, a, x[0], 20, 0xe9b6c7aa); /* 20 */
		a = R2(a, b, c, d, x[5], 5, 0xd62f105d); /* 21 */
		d = R2(d, a, b, c, x[10], 9, 0x02441453); /* 22 */
		c = R2(c, d, a, b, x[15], 14, 0xd8a1e681); /* 23 */
		b = R2(b, c, d, a, x[4], 20, 0xe7d3fbc8); /* 24 */
		a = R2(a, b, c, d, x[9], 5, 0x21e1cde6); /* 25 */
		d = R2(d, a, b, c, x[14], 9, 0xc33707d6); /* 26 */
		c = R2(c, d, a, b, x[3], 14, 0xf4d50d87); /* 27 */
		b = R2(b, c, d, a, x[8], 20, 0x455a14ed); /* 28 */
		a = R2(a, b, c, d, x[13], 5, 0xa9e3e905); /* 29 */
		d = R2(d, a, b, c, x[2], 9, 0xfcefa3f8); /* 30 */
		c = R2(c, d, a, b, x[7], 14, 0x676f02d9); /* 31 */
		b = R2(b, c, d, a, x[12], 20, 0x8d2a4c8a); /* 32 */
		
		// Round 3
		a = R3(a, b, c, d, x[5], 4, 0xfffa3942); /* 33 */
		d = R3(d, a, b, c, x[8], 11, 0x8771f681); /* 34 */
		c = R3(c, d, a, b, x[11], 16, 0x6d9d6122); /* 35 */
		b = R3(b, c, d, a, x[14], 23, 0xfde5380c); /* 36 */
		a = R3(a, b, c, d, x[1], 4, 0xa4beea44); /* 37 */
		d = R3(d, a, b, c, x[4], 11, 0x4bdecfa9); /* 38 */
		c = R3(c, d, a, b, x[7], 16, 0xf6bb4b60); /* 39 */
		b = R3(b, c, d, a, x[10], 23, 0xbebfbc70); /* 40 */
		a = R3(a, b, c, d, x[13], 4, 0x289b7ec6); /* 41 */
		d = R3(d, a, b, c, x[0], 11, 0xeaa127fa); /* 42 */
		c = R3(c, d, a, b, x[3], 16, 0xd4ef3085); /* 43 */
		b = R3(b, c, d, a, x[6], 23, 0x04881d05); /* 44 */
		a = R3(a, b, c, d, x[9], 4, 0xd9d4d039); /* 45 */
		d = R3(d, a, b, c, x[12], 11, 0xe6db99e5); /* 46 */
		c = R3(c, d, a, b, x[15], 16, 0x1fa27cf8); /* 47 */
		b = R3(b, c, d, a, x[2], 23, 0xc4ac5665); /* 48 */
		
		// Round 4
		a = R4(a, b, c, d, x[0], 6, 0xf4292244); /* 49 */
		d = R4(d, a, b, c, x[7], 10, 0x432aff97); /* 50 */
		c = R4(c, d, a, b, x[14], 15, 0xab9423a7); /* 51 */
		b = R4(b, c, d, a, x[5], 21, 0xfc93a039); /* 52 */
		a = R4(a, b, c, d, x[12], 6, 0x655b59c3); /* 53 */
		d = R4(d, a, b, c, x[3], 10, 0x8f0ccc92); /* 54 */
		c = R4(c, d, a, b, x[10], 15, 0xffeff47d); /* 55 */
		b = R4(b, c, d, a, x[1], 21, 0x85845dd1); /* 56 */
		a = R4(a, b, c, d, x[8], 6, 0x6fa87e4f); /* 57 */
		d = R4(d, a, b, c, x[15], 10, 0xfe2ce6e0); /* 58 */
		c = R4(c, d, a, b, x[6], 15, 0xa3014314); /* 59 */
		b = R4(b, c, d, a, x[13], 21, 0x4e0811a1); /* 60 */
		a = R4(a, b, c, d, x[4], 6, 0xf7537e82); /* 61 */
		d = R4(d, a, b, c, x[11], 10, 0xbd3af235); /* 62 */
		c = R4(c, d, a, b, x[2], 15, 0x2ad7d2bb); /* 63 */
		b = R4(b, c, d, a, x[9], 21, 0xeb86d391); /* 64 */

		// Adding into the previous state chains the blocks, so each block's result depends on all
		// the blocks before it.
		state.State0 = a + state.State0;
		state.State1 = b + state.State1;
		state.State2 = c + state.State2;
		state.State3 = d + state.State3;
	}

	/// <summary>
	/// Round 1 calculation
	/// </summary>
	/// <param name="a">integer a get</param>
	/// <param name="b">integer b get</param>
	/// <param name="c">integer c get</param>
	/// <param name="d">integer d get</param>
	/// <param name="x">integer x get</param>
	/// <param name="s">integer s get</param>
	/// <param name="ac">integer ac get</param>
	static uint R1(uint a, uint b, uint c, uint d, uint x, int s, uint ac)
	{
		// Round 1 uses the bitwise choice of b between c and d. All additions wrap modulo 2^32
		// because uint arithmetic is unchecked.
		return b + Rot((a + ((b & c) | (~b & d)) + x + ac), s);
	}

	/// <summary>
	/// Round 2 calculation
	/// </summary>
	/// <param name="a">integer a get</param>
	/// <param name="b">integer b get</param>
	/// <param name="c">integer c get</param>
	/// <param name="d">integer d get</param>
	/// <param name="x">integer x get</param>
	/// <param name="s">integer s get</param>
	/// <param name="ac">integer ac get</param>
	static uint R2(uint a, uint b, uint c, uint d, uint x, int s, uint ac)
	{
		return b + Rot((a + ((b & d) | (c & ~d)) + x + ac), s);
	}

	/// <summary>
	/// Round 3 calculation
	/// </summary>
	/// <param name="a">integer a get</param>
	/// <param name="b">integer b get</param>
	/// <param name="c">integer c get</param>
	/// <param name="d">integer d get</param>
	/// <param name="x">integer x get</param>
	/// <param name="s">integer s get</param>
	/// <param name="ac">integer ac get</param>
	static uint R3(uint a, uint b, uint c, uint d, uint x, int s, uint ac)
	{
		return b + Rot((a + (b ^ c ^ d) + x + ac), s);
	}

	/// <summary>
	/// Round 4 calculation
	/// </summary>
	/// <param name="a">integer a get</param>
	/// <param name="b">integer b get</param>
	/// <param name="c">integer c get</param>
	/// <param name="d">integer d get</param>
	/// <param name="x">integer x get</param>
	/// <param name="s">integer s get</param>
	/// <param name="ac">integer ac get</param>
	static uint R4(uint a, uint b, uint c, uint d, uint x, int s, uint ac)
	{
		return b + Rot((a + (c ^ (b | ~d)) + x + ac), s);
	}

	/// <summary>
	/// Rotate calculation
	/// </summary>
	/// <param name="x">Integer x to rotate</param>
	/// <param name="n">Integer n, amount to rotate</param>
	/// <returns>Returns x rotated by n</returns>
	static uint Rot(uint x, int n)
	{
		// n is always between 4 and 23 here, so neither shift count reaches 0 or 32.
		return (x << n) | (x >> (32 - n));
	}

	#endregion

	#region Functions

	#region Converter

	/// <summary>
	/// Converts a chunk of bytes into an array of 16 integers.
	/// </summary>
	/// <param name="inputBuffer">Buffer of bytes to convert</param>
	/// <param name="startIndex">Start index in buffer to start with</param>
	/// <returns>Returns an array of 16 integers</returns>
	static uint[] Converter(byte[] inputBuffer, int startIndex)
	{
		if (inputBuffer == null)
			throw new System.ArgumentNullException("inputBuffer", "Input can't be null");

		uint[] output = new uint[16];

		for (int count = 0; count < 16; count++)
		{
			// Bytes are combined low byte first, e.g. bytes 01 02 03 04 give the word 0x04030201.
			output[count] = inputBuffer[startIndex + (count * 4)];
			output[count] += ((uint)inputBuffer[startIndex + (count * 4) + 1]) << 8;
			output[count] += ((uint)inputBuffer[startIndex + (count * 4) + 2]) << 16;
			output[count] += ((uint)inputBuffer[startIndex + (count * 4) + 3]) << 24;
		}

		return output;
	}

	#endregion

	#endregion

	#endregion

	/// <summary>
	/// The four 32-bit words of the MD5 state, carried from block to block.
	/// </summary>
	internal struct S
	{
		public uint State0;
		public uint State1;
		public uint State2;
		public uint State3;
	}
}
