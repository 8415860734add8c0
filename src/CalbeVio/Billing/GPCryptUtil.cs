/*
 * Verifies an RSA PKCS#1 v1.5 signature over a SHA-1 hash of the data. It uses a 2048-bit public
 * key whose modulus and exponent are copied out of a raw key byte array at fixed offsets.
 */
using System.Security.Cryptography;

namespace CalbeVio.Billing
{
  public static class GPCryptUtil
  {
    public static RSAParameters GetRsaParameters_2048_Bit_PKCS1_v1_5(byte[] publicKey)
    {
      var rsaParameters = new RSAParameters();

      // The modulus is bytes 33 to 288 and the exponent is bytes 291 to 293. publicKey must
      // therefore hold at least 294 bytes, or the copy loops throw.
      int byteIndexBeginModulus = 33;
      int byteLengthModulus = 256;
      int byteIndexBeginExponent = 291;
      int byteLengthExponent = 3;

      byte[] modulus = new byte[byteLengthModulus];
      for (int i = 0; i < byteLengthModulus; i++)
      {
        modulus[i] = publicKey[byteIndexBeginModulus + i];
      }
      byte[] exponent = new byte[byteLengthExponent];
      for (int i = 0; i < byteLengthExponent; i++)
      {
        exponent[i] = publicKey[byteIndexBeginExponent + i];
      }

      rsaParameters.Modulus = modulus;
      rsaParameters.Exponent = exponent;

      return rsaParameters;
    }

    public static bool VerifySignature_2048_Bit_PKCS1_v1_5(byte[] data, byte[] signature, byte[] publicKey)
    {
      SHA1 sha = SHA1.Create();
      byte[] dataHash = sha.ComputeHash(data);

      RSAParameters rsaParameters = GetRsaParameters_2048_Bit_PKCS1_v1_5(publicKey);
      var rsa = new RSACryptoServiceProvider(2048); // modulus length in bits
      rsa.ImportParameters(rsaParameters);

      var rsaDeformatter = new RSAPKCS1SignatureDeformatter(rsa);
      rsaDeformatter.SetHashAlgorithm("SHA1");
      bool result = rsaDeformatter.VerifySignature(dataHash, signature);

      return result;
    }
  }
}
