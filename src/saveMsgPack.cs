/*
 * Saves any object type to its own file under the app's persistent data folder. save packs the
 * object with MsgPack, AES-encrypts it under a fresh random IV, and writes the IV and the
 * ciphertext, each with a length prefix. load reads the two blocks back in the same order, then
 * decrypts and unpacks them. The file name comes from the type's short name, so two types with the
 * same short name share one file, and hasFile and clearData use the same path rule.
 */
using UnityEngine;
using MsgPack.Serialization;
using System.Text;
using System.IO;
using System.Security.Cryptography;

public static class saveMsgPack
{

	static readonly string EncryptKey = "YOUR_32_CHAR_SAVE_ENCRYPTION_KEY";
	/// <summary>
	/// Sixteen characters from PasswordChars give 16 UTF-8 bytes, which is the 128-bit block size
	/// the IV must match.
	/// </summary>
	static readonly int EncryptPasswordCount = 16;
	static readonly string PasswordChars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
	static readonly int PasswordCharsLength = PasswordChars.Length;
	static readonly string SavePath = Application.persistentDataPath + "/";
	static readonly MsgPack.ObjectPacker Packer = new MsgPack.ObjectPacker();

	public static void save<T>(T obj)
	{
		byte[] data = Packer.Pack(obj);
		string iv;
		byte[] enc;


		// Each save gets a new IV, stored in the file as a string so that load can rebuild the
		// same IV bytes.
		EncryptAes(data, out iv, out enc); // 暗号化

		byte[] ivData = UTF8Encoding.UTF8.GetBytes(iv);


		string path = createPath(typeof(T).Name);
		// ファイルを開く
		using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
		using (BinaryWriter w = new BinaryWriter(fs))
		{
			// Layout is an int32 IV length, the IV bytes, an int32 ciphertext length, then the
			// ciphertext; load reads them in exactly this order.
			w.Write(ivData.Length);
			w.Write(ivData);
			w.Write(enc.Length);
			w.Write(enc); // データの書き出し
		}
	}

	public static T load<T>()
	{
		byte[] ivData = null;
		byte[] enc = null;
		string path = createPath(typeof(T).Name);
		// ファイルを開く
		using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
		using (BinaryReader r = new BinaryReader(fs))
		{
			int count = r.ReadInt32();
			ivData = r.ReadBytes(count);

			count = r.ReadInt32();
			enc = r.ReadBytes(count);
		}

		string iv = UTF8Encoding.UTF8.GetString(ivData);

		byte[] dec;
		DecryptAes(enc, iv, out dec); // 復号化

		T data = Packer.Unpack<T>(dec);

		return data;
	}


	public static void clearData<T>()
	{
		if (!hasFile<T>())
		{ // ファイルがあるか判定
			return;
		}
		File.Delete(createPath(typeof(T).Name)); // ファイル削除
	}

	public static string createPath(string className)
	{
		return (SavePath + className + "_gameData.bytes");
	}




	public static bool hasFile<T>()
	{ // ファイルがあるか判定
		return File.Exists(createPath(typeof(T).Name));
	}






	public static void EncryptAes(byte[] src, out string iv, out byte[] dst)
	{
		iv = CreatePassword(EncryptPasswordCount); // 初期化ベクトル
		dst = null;
		using (var aes = new RijndaelManaged())
		{
			aes.Padding = PaddingMode.PKCS7;
			aes.Mode = CipherMode.CBC;
			aes.KeySize = 256;   // 鍵長 256ビット
			aes.BlockSize = 128; // ブロックサイズ 128ビット

			// The key string's UTF-8 bytes are used directly as the key, so the string must encode
			// to 32 bytes for the 256-bit key size.
			var key = System.Text.Encoding.UTF8.GetBytes(EncryptKey);
			var ivv = System.Text.Encoding.UTF8.GetBytes(iv);
			using (var encryptor = aes.CreateEncryptor(key, ivv))
			using (var memoryStream = new MemoryStream())
			using (var cs = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
			{
				cs.Write(src, 0, src.Length);
				cs.FlushFinalBlock();
				dst = memoryStream.ToArray();
			}
		}
	}

	public static void DecryptAes(byte[] src, string iv, out byte[] dst)
	{
		// Under PKCS7 the plaintext is never longer than the ciphertext, so src.Length is enough
		// room; dst keeps that length rather than being trimmed to the decrypted size.
		dst = new byte[src.Length];
		using (var aes = new RijndaelManaged())
		{
			aes.Padding = PaddingMode.PKCS7; // パティングモード
			aes.Mode = CipherMode.CBC;          // 暗号モード
			aes.KeySize = 256;   // 鍵長 256ビット
			aes.BlockSize = 128; // ブロックサイズ 128ビット

			var key = UTF8Encoding.UTF8.GetBytes(EncryptKey);
			var ivv = UTF8Encoding.UTF8.GetBytes(iv);
			using (var decryptor = aes.CreateDecryptor(key, ivv))
			using (var memoryStream = new MemoryStream(src))
			using (var cs = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
			{
				int n, read = 0;
				while ((n = cs.Read(dst, read, dst.Length - read)) > 0) read += n;
			}
		}
	}



	public static string CreatePassword(int count)
	{
		var pass = new StringBuilder(count);
		using (var rng = new RNGCryptoServiceProvider())
		{
			var buffer = new byte[4];
			for (int i = count - 1; i >= 0; i--)
			{
				rng.GetBytes(buffer);
				// Each character is chosen by taking a random 32-bit value modulo 62; for example,
				// 100 % 62 = 38 selects index 38 of PasswordChars.
				char ch = PasswordChars[(int)(System.BitConverter.ToUInt32(buffer, 0) % (uint)PasswordCharsLength)];
				pass.Append(ch);
			}
		}
		return pass.ToString();
	}


}
