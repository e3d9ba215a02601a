using System.IO;
using System;
using UnityEngine.Scripting;
// Json

/// <summary>
/// Method definition class for storing and retrieving data using Json serialization with added encryption layer.
/// </summary>
[Preserve]
public class SaveLoadManagerMethodJsonEncrypted : SaveLoadManagerEncrypter, ISaveLoadManagerMethod
{


	public void Save(object objectToSave, FileStream saveFile)
	{
		string jsonString;
		
		// Serialize object to Json
		jsonString = UnityEngine.JsonUtility.ToJson(objectToSave);

		
		using (MemoryStream mStream = new MemoryStream()){

			using (StreamWriter writer = new StreamWriter(mStream)){
				writer.Write(jsonString);
				// Flush before rewinding, or the writer's buffered text may not yet be in the
				// memory stream and Encrypt would read too little.
				writer.Flush();
				mStream.Position = 0;
				
				// Encrypt proccess
				Encrypt(mStream, saveFile, Key);
			}
		}
		saveFile.Close();
	}

	
	public object Load (Type objectType, FileStream saveFile)
	{
		object obj = null;


		using (MemoryStream mStream = new MemoryStream()){

		using (StreamReader reader = new StreamReader(mStream)){

				// Decrypt proccess
				try{
					// On a key or decryption error, the file is closed and null returned; the
					// using blocks dispose the memory stream.
					Decrypt(saveFile, mStream, Key);
				} catch (System.Security.Cryptography.CryptographicException e) {
					// Show error message and exit
					UnityEngine.Debug.LogError("[MMSaveLoadManager] Encryption key error: " + e.Message);

					saveFile.Close();
					return null;
				}
				
				mStream.Position = 0;

				string data = reader.ReadToEnd();

				// Deserialize our Json
				try{
					obj = UnityEngine.JsonUtility.FromJson(data, objectType);
				} finally {
					saveFile.Close();
				}

				}
			}
		saveFile.Close();

		return obj;
	}
}
