using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.Scripting;
// Binary + Encrypted

/// <summary>
/// Method definition class for storing and retrieving data from a binary file with added encryption layer.
/// </summary>
[Preserve]
public class SaveLoadManagerMethodBinaryEncrypted : SaveLoadManagerEncrypter, ISaveLoadManagerMethod
{


	public void Save(object objectToSave, System.IO.FileStream saveFile)
	{
		BinaryFormatter bf = new BinaryFormatter();
		
		// Extra stream needed for encryption to work (or maybe there's no
		// way to combine one with the other fStream?)
		System.IO.MemoryStream mStream = new System.IO.MemoryStream();
		
		// Serialize data object
		bf.Serialize(mStream, objectToSave);
		// Rewind so Encrypt reads the serialized bytes from the start rather than nothing.
		mStream.Position = 0;
		
		// Encrypt proccess
		Encrypt(mStream, saveFile, Key);
		
		saveFile.Flush();
		mStream.Close();
		// The caller's file stream is closed here and cannot be reused.
		saveFile.Close();

	}

	
	public object Load (Type objectType, System.IO.FileStream saveFile)
	{
		BinaryFormatter bf = new BinaryFormatter();
		// Same type limits as the plain binary loader
		bf.Binder = new SaveLoadManagerMethodBinary.SaveDataBinder(objectType);
		
		// Extra stream needed for decryption to work (or maybe there's no
		// way to combine one with the other fStream?)
		System.IO.MemoryStream mStream = new System.IO.MemoryStream();	
		
		// Decrypt proccess
		try{
			// On a key or decryption error, log, close both streams and return null instead of
			// throwing.
			Decrypt(saveFile, mStream, Key);
		} catch (System.Security.Cryptography.CryptographicException e) {
			// Show error message and exit
			UnityEngine.Debug.LogError("[MMSaveLoadManager] Encryption key error: " + e.Message);

			mStream.Close();
			saveFile.Close();
			return null;  
		}

		mStream.Position = 0;

		// Deserialize data object
		object obj;
		// Deserialization errors still propagate, but both streams are closed first.
		try{
			obj = bf.Deserialize(mStream);
		} finally {
			mStream.Close();
			saveFile.Close();
		}

		return obj;
	}
}
