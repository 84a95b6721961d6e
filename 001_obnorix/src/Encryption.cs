/*
 * Encrypts and decrypts strings and byte arrays with Rijndael in ECB mode with PKCS7 padding,
 * keyed by the UTF-8 bytes of codeString. Every method builds its own RijndaelManaged with the
 * same settings, so EncryptString is reversed by DecryptString and Encrypt by Decrypt. The string
 * pair wraps the same transform in UTF-8 and Base64 conversion.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography; 
	
public class Encryption : MonoBehaviour {
	static string codeString = "ENCRYPTION_KEY_PLACEHOLDER_32B!!";
	
	
	public static string EncryptString(string toEncrypt){
			byte[] keyArray = Encoding.UTF8.GetBytes(codeString); 
			byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt); 
			
			RijndaelManaged rDel = new RijndaelManaged();
			// Setting Key throws unless codeString encodes to 16, 24 or 32 bytes. ECB takes no IV,
			// so the key alone is enough to reverse the output.
			rDel.Key = keyArray;
			rDel.Mode = CipherMode.ECB;
			rDel.Padding = PaddingMode.PKCS7;
			
			ICryptoTransform cTransform = rDel.CreateEncryptor(); 
			// PKCS7 pads to whole 16-byte blocks: 5 input bytes give 16 and 16 give 32, and 16
			// bytes become 24 Base64 characters.
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
	}
		
		
	public static string DecryptString(string toDecrypt){
			byte[] keyArray = Encoding.UTF8.GetBytes(codeString); 
			byte[] toDecryptArray = System.Convert.FromBase64String(toDecrypt); 
			RijndaelManaged rDel = new RijndaelManaged();
			rDel.Key = keyArray;
			rDel.Mode = CipherMode.ECB;
			rDel.Padding = PaddingMode.PKCS7;
			
			ICryptoTransform cTransform = rDel.CreateDecryptor(); 
			// Input that was corrupted or made with another key usually fails the padding check
			// here and throws CryptographicException.
			byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
			return Encoding.UTF8.GetString(resultArray);
	}

		public static byte[] Encrypt(byte[] toEncrypt)  { 
			byte[] keyArray = Encoding.UTF8.GetBytes(codeString); 
			RijndaelManaged rDel = new RijndaelManaged();
			rDel.Key = keyArray;
			rDel.Mode = CipherMode.ECB;
			rDel.Padding = PaddingMode.PKCS7;
			
			ICryptoTransform cTransform = rDel.CreateEncryptor(); 
			return cTransform.TransformFinalBlock(toEncrypt, 0, toEncrypt.Length);

	} 
	 
	public static byte[] Decrypt(byte[] toDecrypt)  { 
			byte[] keyArray = Encoding.UTF8.GetBytes(codeString); 
			RijndaelManaged rDel = new RijndaelManaged();
			rDel.Key = keyArray;
			rDel.Mode = CipherMode.ECB;
			rDel.Padding = PaddingMode.PKCS7;
			
			ICryptoTransform cTransform = rDel.CreateDecryptor(); 
			return cTransform.TransformFinalBlock(toDecrypt, 0, toDecrypt.Length);

	 } 
}
