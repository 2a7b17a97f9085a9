/*
 * Encrypts and decrypts text strings with one symmetric algorithm. The constructor derives a fixed
 * key and initialization vector from two strings and builds one encryptor and one decryptor, which
 * every Encrypt and Decrypt call then reuses. Encrypt turns UTF-8 text into Base64 ciphertext and
 * Decrypt reverses it; either returns an empty string when any step inside its try block throws.
 */
using System;
using System.Linq;
using System.Text;

using System.Security.Cryptography;
using System.IO;
using System.Security;
using System.Security.Permissions;


public sealed class Encryption
{
    ICryptoTransform encryptor;
    ICryptoTransform decryptor;
    RijndaelManaged algorithm;
    public Encryption( string Key, string InitializationVector )
    {
        // Both arrays are 32 bytes because the key size and block size are set to 256 bits below.
        // Characters past the 32nd are ignored, and a shorter string leaves the remaining bytes
        // zero: a 5-character key fills bytes 0 to 4. Convert.ToByte throws OverflowException for
        // any character above 255.
        byte[] k = new byte[ 32 ];
        byte[] v = new byte[ 32 ];
        int length = k.Length > Key.Length ? Key.Length : k.Length;
        for ( int i = 0; i < length; i++ )
            k[ i ] = Convert.ToByte( Key[ i ] );
        length = v.Length > InitializationVector.Length ? InitializationVector.Length : v.Length;
        for ( int i = 0; i < length; i++ )
            v[ i ] = Convert.ToByte( InitializationVector[ i ] );
        algorithm = new RijndaelManaged();
        // The block size is set before the transforms are created so that the 32-byte vector
        // matches the block length.
        algorithm.BlockSize = 256;
        algorithm.KeySize = 256;
        encryptor = algorithm.CreateEncryptor( k, v );
        decryptor = algorithm.CreateDecryptor( k, v );
    }


    public string Encrypt( string UnEncryptedSource )
    {
        using ( MemoryStream memoryStream = new MemoryStream() )
        {
            using ( CryptoStream cryptoStream = new CryptoStream( memoryStream, encryptor, CryptoStreamMode.Write ) )
            {
                try
                {
                    byte[] decryptedBytes = Encoding.UTF8.GetBytes( UnEncryptedSource );
                    cryptoStream.Write( decryptedBytes, 0, decryptedBytes.Length );
                    // FlushFinalBlock writes the padded last block; without it the output would
                    // lack its final block.
                    cryptoStream.FlushFinalBlock();
                    byte[] encryptedMessageBytes = memoryStream.ToArray();
                    return Convert.ToBase64String( encryptedMessageBytes );
                }
                catch
                {
                    return "";
                }
            }
        }
    }


    public string Decrypt( string EncryptedSource )
    {
        using ( MemoryStream memoryStream = new MemoryStream() )
        {
            using ( CryptoStream cryptoStream = new CryptoStream( memoryStream, decryptor, CryptoStreamMode.Write ) )
            {
                try
                {
                    byte[] encryptedBytes = Convert.FromBase64String( EncryptedSource );
                    cryptoStream.Write( encryptedBytes, 0, encryptedBytes.Length );
                    // A wrong key, corrupted data or invalid Base64 surfaces as an exception here
                    // or above, and the method then returns the empty string.
                    cryptoStream.FlushFinalBlock();
                    byte[] plainMessageBytes = memoryStream.ToArray();
                    return Encoding.UTF8.GetString( plainMessageBytes );
                }
                catch
                {
                    return "";
                }
            }
        }

    }
}
