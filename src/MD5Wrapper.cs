/*
 * Turns a string into its MD5 digest, written as 32 lowercase hexadecimal characters, by hashing
 * the string's UTF-8 bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

[NotConverted, NotRenamed]
public static class MD5Wrapper
{
	[NotRenamed]
	public static string Md5Sum(string strToEncrypt)
	{
		UTF8Encoding uTF8Encoding = new UTF8Encoding();
		byte[] bytes = uTF8Encoding.GetBytes(strToEncrypt);
		MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
		byte[] array = mD5CryptoServiceProvider.ComputeHash(bytes);
		string text = string.Empty;
		for (int i = 0; i < array.Length; i++)
		{
			// Each byte becomes two hex digits, e.g. 0x0A becomes "0a", so the 16 digest bytes
			// give exactly 32 characters.
			text += Convert.ToString(array[i], 16).PadLeft(2, '0');
		}
		return text.PadLeft(32, '0');
	}
}
