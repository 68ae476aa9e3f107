/*
 * Decrypts PDF object data with RC4 keyed from an MD5-derived file key. The static makeFileKey
 * path hashes a pad, the owner key, permission bits, the file ID and an optional metadata marker
 * into the file key. It then checks that key by decrypting userKey for revisions 2 and 3. The
 * constructor mixes the file key with an object number and generation, hashes the result and seeds
 * a per-object RC4 state; decryptByte advances that state one byte per call and reset rewinds it.
 * MD5 and RC4 are hand-written over CRString and char buffers, each char holding one byte value.
 */
namespace Zallavio.Text.PDF.Accurate{

using System;

internal class Decrypt {

  /// <summary>
  /// Object key = MD5(file key + low 3 bytes of objNum + low 2 bytes of objGen), cut to at most 16
  /// bytes; keyLength must be at most 16 so the 5 extra bytes fit the 21-char objKey. A 5-byte file
  /// key hashes 10 bytes and keeps a 10-byte RC4 key; a 16-byte key hashes 21 bytes and keeps 16.
  /// </summary>
  public Decrypt(string fileKey, int keyLength, int objNum, int objGen) {
    int i;

    for (i = 0; i < keyLength; ++i) {
      objKey[i] = fileKey[i];
    }
    // Bytes go in low byte first, so objNum 0x012345 contributes 0x45, 0x23, 0x01.
    objKey[keyLength]     = Convert.ToChar(objNum        & 0xff);
    objKey[keyLength + 1] = Convert.ToChar((objNum >>  8) & 0xff);
    objKey[keyLength + 2] = Convert.ToChar((objNum >> 16) & 0xff);
    objKey[keyLength + 3] = Convert.ToChar((objGen       ) & 0xff);
    objKey[keyLength + 4] = Convert.ToChar((objGen >>  8) & 0xff);

	// Hashing in place works because md5 reads every input block before it writes the digest over
	// the start of objKey.
	md5(objKey, keyLength + 5, objKey);

    // Counters start at zero so the first decryptByte uses the freshly scheduled state.
    x = y = (char)0;
    objKeyLength = keyLength + 5;
    if (objKeyLength > 16) {
      objKeyLength = 16;
    }
    rc4InitKey(objKey, objKeyLength, state);
  }

  /// <summary>
  /// The result comes only from makeFileKey2 using the user password; ownerPassword is not
  /// consulted, and ownerPasswordOk is false on every path. fileKey is filled through its contents,
  /// not reassigned.
  /// </summary>
  internal static bool makeFileKey(int encVersion, int encRevision, int keyLength,
			     string ownerKey, string userKey,
			     uint permissions, string fileID,
			     string ownerPassword, string userPassword,
			     ref CRString fileKey, bool encryptMetadata, out bool ownerPasswordOk)
	 {
    char[] test = new char[32];
    char[] fileKey1 = new char[32];
    char[] rc4Key = new char[256];
    char[] md5Key = new char[16];
    bool ret;

    ownerPasswordOk = false;

	ret = makeFileKey2(encVersion, encRevision, keyLength, ownerKey, userKey, permissions, fileID, userPassword, fileKey, encryptMetadata);

    return ret;
  }

    /// <summary>
    /// 32-char pad used as the prefix when hashing the file key, as the expected plaintext in the
    /// revision-2 check, and as the prefix of the revision-3 comparison hash.
    /// </summary>
    private static char[] passwordPad = new char[]{
		Convert.ToChar(0x28), Convert.ToChar(0xBF), Convert.ToChar( 0x4E), Convert.ToChar(0x5E), Convert.ToChar(0x4E), Convert.ToChar(0x75), Convert.ToChar(0x8A), Convert.ToChar(0x41),
		Convert.ToChar(0x64), Convert.ToChar(0x00), Convert.ToChar( 0x4E), Convert.ToChar(0x56), Convert.ToChar(0xFF), Convert.ToChar(0xFA), Convert.ToChar(0x01), Convert.ToChar(0x08),
        Convert.ToChar(0x2E), Convert.ToChar(0x2E), Convert.ToChar(0x00), Convert.ToChar( 0xB6), Convert.ToChar(0xD0), Convert.ToChar(0x68), Convert.ToChar(0x3E), Convert.ToChar(0x80),
        Convert.ToChar(0x2F), Convert.ToChar(0x0C), Convert.ToChar( 0xA9), Convert.ToChar(0xFE), Convert.ToChar(0x64), Convert.ToChar(0x53), Convert.ToChar(0x69), Convert.ToChar(0x7A)};
  /// <summary>
  /// Writes the derived file key into fileKey and returns whether userKey decrypts to the expected
  /// value under it; only revisions 2 and 3 can return true.
  /// </summary>
  private static bool makeFileKey2(int encVersion, int encRevision, int keyLength, string ownerKey,
			     string userKey, uint permissions, string fileID,
			     string userPassword,	CRString fileKey, bool encryptMetadata)
  {
    string test;
	char[] out1 = new char[32];
	CRString rc4State = new CRString(256);
	char[] md5Ctx = new char[16];
    int len;
    char x, y;
    int i, j;

	// A non-null user password throws, so only the null case reaches the derivation, with
	// passwordPad standing in for a password.
	if (userPassword != null) 
	{
	    len = userPassword.Length;
		throw new InvalidOperationException("not impl");
   }
      
    //generate file key
    test = new string(passwordPad);
    // Hash input layout: 32 pad chars, ownerKey, the permissions as 4 bytes low byte first, then
    // fileID.
    test += ownerKey;
	test += ((char) (permissions & 0xff)).ToString();
	test += ((char) ((permissions >> 8) & 0xff)).ToString();
	test += ((char) ((permissions >> 16) & 0xff)).ToString();
	test += ((char) ((permissions >> 24) & 0xff)).ToString();
	test += fileID;
    // len takes ownerKey as exactly 32 chars; a 16-char fileID gives 32 + 32 + 4 + 16 = 84 bytes
    // hashed.
    len = 32+32+4+ fileID.Length;
    // When metadata is not encrypted, four 0xFF bytes are appended and counted, so 84 becomes 88.
    if (!encryptMetadata) {
      test += (char)255;
      test += (char)255;
      test += (char)255;
      test += (char)255;
      len += 4;
    }

	md5(new CRString(test), len, fileKey);
    // Revision 3 re-hashes the first keyLength bytes 50 times, each pass overwriting fileKey with
    // the new digest.
    if (encRevision == 3) {
      for (i = 0; i < 50; ++i) {
		md5(fileKey, keyLength, fileKey);
			
      }
    }

    //test user password
    if (encRevision == 2) {
      //algorithm 3.4
      rc4InitKey(fileKey, keyLength, rc4State);
      x = (char)0;
      y = (char)0;
      // Decrypt all 32 bytes of userKey with a fresh RC4 state; the key is right when the result
      // equals passwordPad.
      for (i = 0; i < 32; ++i) {
		out1[i] = rc4DecryptByte(rc4State, ref x, ref y, userKey[i]);
      }

      // Does out equal the padding string?
      bool ret = (new string (out1) == new string (passwordPad));
      
	  return ret;

    } if (encRevision == 3) {
      //algorithm 3.5, steps 2 through 4
		System.Array.Copy((System.Array)userKey.ToCharArray(), out1, 32);
      for (i = 19; i >= 0; --i) {
		for (j = 0; j < keyLength; ++j) {
		  // With i = 19 and key byte 0xA0 this gives 0xB3; md5Ctx holds 16 chars, so keyLength
		  // must not exceed 16 here.
		  md5Ctx[j] = ((char) ((fileKey[j] ^ i) % 256) );
		}
		rc4InitKey(new CRString(new string(md5Ctx)),keyLength, rc4State);
		x = (char)0;
		y = (char)0;
		for (j = 0; j < 32; ++j) {
		  out1[j] = rc4DecryptByte(rc4State, ref x, ref y, out1[j]);
		}
      }

      //add the padding string and hash it
      //that gives the file key
      test = new string(passwordPad);
      test += fileID;
      var tm = new CRString(test);
      // The digest lands in the first 16 chars of tm, while the chars after them still hold hash
      // input.
      md5(tm, 32 + fileID.Length, tm);

		test = tm.ToString();

      //test it against first 16 bytes of U
      bool ret = (new string(out1).Substring(0,16) == test.Substring(0,16));

      return ret;
    } else {
      // Other revisions never validate.
      return false;
    }
  }

  //------------------------------------------------------------------------
  // MD5
  //------------------------------------------------------------------------
  private static uint rotateLeft(uint x, int r) {
	x = x & 0xFFFFFFFF;
	// Rotation by r bits: rotateLeft(0x80000001, 1) gives 0x00000003, since the top bit wraps to
	// bit 0.
	return ((x << r) | (x >> (32 - r))) & 0xFFFFFFFF;
  }


  /// <summary>
  /// Each round helper is one MD5 step: add a boolean mix of b, c and d plus the message word and
  /// constant to a, rotate by s, then add b. uint arithmetic wraps modulo 2^32.
  /// </summary>
  private static uint md5Round1(uint a, uint b, uint c, uint d,
			 uint Xk, uint s, uint Ti) {
	uint tmp2 = b + rotateLeft(a + ((b & c) | (~b & d)) + Xk + Ti, (int)s);
    return tmp2;
  }

  private static uint md5Round2(uint a, uint b, uint c, uint d,
	     uint Xk, uint s, uint Ti) {
    return b + rotateLeft(a + ((b & d) | (c & ~d)) + Xk + Ti, (int)s);
  }

  private static uint md5Round3(uint a, uint b, uint c, uint d,
			 uint Xk, uint s, uint Ti) {
    return b + rotateLeft(a + (b ^ c ^ d) + Xk + Ti, (int)s);
  }

  private static uint md5Round4(uint a, uint b, uint c, uint d,
			 uint Xk, uint s, uint Ti) {
    return b + rotateLeft(a + (c ^ (b | ~d)) + Xk + Ti, (int)s);
  }

  /// <summary>
  /// Hashes the first msgLen chars of msg, each taken as one byte, and writes the 16-byte digest to
  /// digest[0..15]. digest may be msg itself, since it is written only after all blocks are read.
  /// </summary>
  private static void md5(CRString msg, int msgLen, CRString digest) {
    uint[] x = new uint[16];
    uint a, b, c, d, aa, bb, cc, dd;
    int blocks;
    int i = 0;
    int msgPos, j;

    // initialize a, b, c, d
    a = 0x67452301;
    b = 0xefcdab89;
    c = 0x98badcfe;
    d = 0x10325476;

    // loop through message blocks
    // padding is: 'msg' + 1 + pad_0 + length
    // in other words, round up(len + 9) to 512-bit (64-byte) block
    blocks = (msgLen + 1 + 8 + 63) / 64;
    msgPos = 0;
    for (i = 0; i < (int)blocks; ++i) {

      // read block
      for (j = 0; j < 16 && msgPos < (int)msgLen - 3; ++j, msgPos += 4) {
		x[j] = ((((((uint)msg[msgPos+3] << 8)
			    + (uint)msg[msgPos+2]) << 8)
			    + (uint)msg[msgPos+1]) << 8)
			    + (uint)msg[msgPos];

      }
      // In the last block, 1 to 3 leftover bytes share a word with the 0x80 end marker; with none
      // left, the marker starts the next word.
      if (i == (int)blocks - 1) {
		if (msgPos == (int)msgLen - 3) {
		  x[j] = (uint)0x80000000 + ((((((uint)
					0 << 8)
				      + (uint)msg[msgPos+2]) << 8)
				      + (uint)msg[msgPos+1]) << 8)
				      + (uint)msg[msgPos];
		} else if (msgPos == (int)msgLen - 2) {
		  x[j] = 0x800000 + ((((uint)0 << 8) + (uint)msg[msgPos+1]) << 8)
			  + (uint)msg[msgPos];
		} else if (msgPos == (int)msgLen - 1) {
		  x[j] = 0x8000 + ((uint)0 << 8)
			  + (uint)msg[msgPos];
		} else {
		  x[j] = 0x80;
		}
		++j;
		while (j < 16) {
		  x[j++] = 0;
		}
		// Only the low 32 bits of the bit count are stored, in word 14; word 15 stays 0.
		x[14] = (uint)msgLen << 3;
      }

      // run round
      aa = a; bb = b; cc = c; dd = d;

      // round 1
      a = md5Round1(a, b, c, d, x[ 0],  7U, 0xd76aa478);
      d = md5Round1(d, a, b, c, x[ 1], 12U, 0xe8c7b756);
      c = md5Round1(c, d, a, b, x[ 2], 17U, 0x242070db);
      b = md5Round1(b, c, d, a, x[ 3], 22U, 0xc1bdceee);
      a = md5Round1(a, b, c, d, x[ 4],  7U, 0xf57c0faf);
      d = md5Round1(d, a, b, c, x[ 5], 12U, 0x4787c62a);
      c = md5Round1(c, d, a, b, x[ 6], 17U, 0xa8304613);
      b = md5Round1(b, c, d, a, x[ 7], 22U, 0xfd469501);
      a = md5Round1(a, b, c, d, x[ 8],  7U, 0x698098d8);
      d = md5Round1(d, a, b, c, x[ 9], 12U, 0x8b44f7af);
      c = md5Round1(c, d, a, b, x[10], 17U, 0xffff5bb1);
      b = md5Round1(b, c, d, a, x[11], 22U, 0x895cd7be);
      a = md5Round1(a, b, c, d, x[12],  7U, 0x6b901122);
      d = md5Round1(d, a, b, c, x[13], 12U, 0xfd987193);
      c = md5Round1(c, d, a, b, x[14], 17U, 0xa679438e);
      b = md5Round1(b, c, d, a, x[15], 22U, 0x49b40821);

      // round 2
      a = md5Round2(a, b, c, d, x[ 1],  5U, 0xf61e2562);
      d = md5Round2(d, a, b, c, x[ 6],  9U, 0xc040b340);
      c = md5Round2(c, d, a, b, x[11], 14U, 0x265e5a51);
      b = md5Round2(b, c, d, a, x[ 0], 20U, 0xe9b6c7aa);
      a = md5Round2(a, b, c, d, x[ 5],  5U, 0xd62f105d);
      d = md5Round2(d, a, b, c, x[10],  9U, 0x02441453);
      c = md5Round2(c, d, a, b, x[15], 14U, 0xd8a1e681);
      b = md5Round2(b, c, d, a, x[ 4], 20U, 0xe7d3fbc8);
      a = md5Round2(a, b, c, d, x[ 9],  5U, 0x21e1cde6);
      d = md5Round2(d, a, b, c, x[14],  9U, 0xc33707d6);
      c = md5Round2(c, d, a, b, x[ 3], 14U, 0xf4d50d87);
      b = md5Round2(b, c, d, a, x[ 8], 20U, 0x455a14ed);
      a = md5Round2(a, b, c, d, x[13],  5U, 0xa9e3e905);
      d = md5Round2(d, a, b, c, x[ 2],  9U, 0xfcefa3f8);
      c = md5Round2(c, d, a, b, x[ 7], 14U, 0x676f02d9);
      b = md5Round2(b, c, d, a, x[12], 20U, 0x8d2a4c8a);

      // round 3
      a = md5Round3(a, b, c, d, x[ 5],  4U, 0xfffa3942);
      d = md5Round3(d, a, b, c, x[ 8], 11U, 0x8771f681);
      c = md5Round3(c, d, a, b, x[11], 16U, 0x6d9d6122);
      b = md5Round3(b, c, d, a, x[14], 23U, 0xfde5380c);
      a = md5Round3(a, b, c, d, x[ 1],  4U, 0xa4beea44);
      d = md5Round3(d, a, b, c, x[ 4], 11U, 0x4bdecfa9);
      c = md5Round3(c, d, a, b, x[ 7], 16U, 0xf6bb4b60);
      b = md5Round3(b, c, d, a, x[10], 23U, 0xbebfbc70);
      a = md5Round3(a, b, c, d, x[13],  4U, 0x289b7ec6);
      d = md5Round3(d, a, b, c, x[ 0], 11U, 0xeaa127fa);
      c = md5Round3(c, d, a, b, x[ 3], 16U, 0xd4ef3085);
      b = md5Round3(b, c, d, a, x[ 6], 23U, 0x04881d05);
      a = md5Round3(a, b, c, d, x[ 9],  4U, 0xd9d4d039);
      d = md5Round3(d, a, b, c, x[12], 11U, 0xe6db99e5);
      c = md5Round3(c, d, a, b, x[15], 16U, 0x1fa27cf8);
      b = md5Round3(b, c, d, a, x[ 2], 23U, 0xc4ac5665);

      // round 4
      a = md5Round4(a, b, c, d, x[ 0],  6U, 0xf4292244);
      d = md5Round4(d, a, b, c, x[ 7], 10U, 0x432aff97);
      c = md5Round4(c, d, a, b, x[14], 15U, 0xab9423a7);
      b = md5Round4(b, c, d, a, x[ 5], 21U, 0xfc93a039);
      a = md5Round4(a, b, c, d, x[12],  6U, 0x655b59c3);
      d = md5Round4(d, a, b, c, x[ 3], 10U, 0x8f0ccc92);
      c = md5Round4(c, d, a, b, x[10], 15U, 0xffeff47d);
      b = md5Round4(b, c, d, a, x[ 1], 21U, 0x85845dd1);
      a = md5Round4(a, b, c, d, x[ 8],  6U, 0x6fa87e4f);
      d = md5Round4(d, a, b, c, x[15], 10U, 0xfe2ce6e0);
      c = md5Round4(c, d, a, b, x[ 6], 15U, 0xa3014314);
      b = md5Round4(b, c, d, a, x[13], 21U, 0x4e0811a1);
      a = md5Round4(a, b, c, d, x[ 4],  6U, 0xf7537e82);
      d = md5Round4(d, a, b, c, x[11], 10U, 0xbd3af235);
      c = md5Round4(c, d, a, b, x[ 2], 15U, 0x2ad7d2bb);
      b = md5Round4(b, c, d, a, x[ 9], 21U, 0xeb86d391);

      // increment a, b, c, d
      a += aa;
      b += bb;
      c += cc;
      d += dd;
    }

    // construct result
    digest[0] = (char)(a & 0xFF);
    digest[1] = (char)((a = a >> 8) & 0xFF);
    digest[2] = (char)((a = a >> 8) & 0xFF);
    digest[3] = (char)((a = a >> 8) & 0xFF);
    digest[4] = (char)(b & 0xFF);
    digest[5] = (char)((b = b >> 8) & 0xFF);
    digest[6] = (char)((b = b >> 8) & 0xFF);
    digest[7] = (char)((b = b >> 8) & 0xFF);
    digest[8] = (char)(c & 0xFF);
    digest[9] = (char)((c = c >> 8) & 0xFF);
    digest[10] = (char)((c = c >> 8) & 0xFF);
    digest[11] = (char)((c = c >> 8) & 0xFF);
    digest[12] = (char)(d & 0xFF);
    digest[13] = (char)((d = d >> 8) & 0xFF);
    digest[14] = (char)((d = d >> 8) & 0xFF);
    digest[15] = (char)((d = d >> 8) & 0xFF);
  }

  //------------------------------------------------------------------------
  // RC4
  //------------------------------------------------------------------------

  private static void rc4InitKey(CRString key, int keyLen, CRString state) {
    char index1, index2, t;
    int i;

    // Key schedule: start from the identity permutation, then swap each slot with one picked from
    // the key byte and a running sum. The key repeats cyclically, so keyLen 5 uses key[0..4] and
    // returns to key[0] at i = 5.
    for (i = 0; i < 256; ++i) {
      state[i] = (char)i;
    }
    index1 = index2 = (char)0;
    for (i = 0; i < 256; ++i) {
      index2 = (char)((key[(int)index1] + state[i] + index2) % 256);
      t = state[i];
      state[(int)i] = state[(int)index2];
      state[(int)index2] = t;
      index1 = (char)((index1 + 1) % keyLen);
    }
  }

  /// <summary>
  /// Rebuilds the state from objKey and zeroes the counters, so decryption restarts at the first
  /// keystream byte.
  /// </summary>
  public void reset() {
    x = y = (char)0;
    rc4InitKey(objKey, objKeyLength, state);

  }

  /// <summary>
  /// Each call consumes one keystream byte, so bytes must be fed in data order.
  /// </summary>
  public char decryptByte(char c) {
    return rc4DecryptByte(state, ref x, ref y, c);
  }

  /// <summary>
  /// One RC4 output step: advance x, add state[x] into y, swap the two slots, then XOR c with the
  /// byte at their sum. x and y are ref so the caller's counters carry across calls.
  /// </summary>
  private static char rc4DecryptByte(CRString state, ref char x, ref char y, char c) {
	x = (char)((x + 1) % 256);
	y = (char)((state[x] + y) % 256);
    char a = x;
    char b = y;
    char t = state[a];
	char td = state[b];
    state[a] = td;
    state[b] = t;

	// t + td can reach 510, so % 256 keeps the index inside the 256-entry state.
	return (char)(c ^ state[((int)(t + td) % 256)]);

  }

  private int objKeyLength;
  /// <summary>
  /// 21 chars: up to 16 file-key bytes plus 5 object-id bytes.
  /// </summary>
  private CRString objKey = new CRString(21);
  private CRString state = new CRString(256);
  /// <summary>
  /// RC4 counters for this instance's stream.
  /// </summary>
  private char x, y;

}

}
