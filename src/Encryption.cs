/*
 * Encrypts and decrypts strings with Rijndael in ECB mode and PKCS7 padding, keyed by the UTF-8
 * bytes of SECRET_KEY, and carries the ciphertext as Base64 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Encryption
{
    /// <summary>
    /// Both methods read this on every call, so text encrypted under one value decrypts only under
    /// the same value, and its UTF-8 byte length must be a key size Rijndael accepts.
    /// </summary>
    public static string SECRET_KEY = "PLACEHOLDER_KEY_0123456789ABCDEF";

    public static string Encrypt(string toEncrypt)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(SECRET_KEY);

        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

        var rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        var cTransform = rDel.CreateEncryptor();
        var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }
    public static string Decrypt(string toDecrypt)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(SECRET_KEY);

        // Input must be Base64 text as produced by Encrypt; anything else makes FromBase64String
        // throw a FormatException.
        byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

        var rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        var cTransform = rDel.CreateDecryptor();
        var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return UTF8Encoding.UTF8.GetString(resultArray);
    }
}
