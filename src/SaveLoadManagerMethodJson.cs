using System.IO;
using System;
using UnityEngine.Scripting;
// Json

/// <summary>
/// Method definition class for storing and retrieving data using Json serialization.
/// </summary>
[Preserve]
public class SaveLoadManagerMethodJson : ISaveLoadManagerMethod
{


	public void Save(object objectToSave, FileStream saveFile)
	{
		string jsonString;
		
		// Serialize object to Json
		jsonString = UnityEngine.JsonUtility.ToJson(objectToSave);
		
		// Write the jsonString to our file
		StreamWriter writer = new StreamWriter(saveFile);
		writer.Write(jsonString);
		// Closing the writer flushes the JSON to disk; the caller's file stream is closed after
		// this.
		writer.Close();
		
		saveFile.Close();

		UnityEngine.Debug.Log(objectToSave.GetType());
		
	}

	
	public object Load (Type objectType, FileStream saveFile)
	{
		object obj;
		
		// Create StreamReader for reading file
		StreamReader reader = new StreamReader(saveFile, System.Text.Encoding.UTF8);

		// The file is read as UTF-8.
		string data = reader.ReadToEnd();
        UnityEngine.Debug.Log(data);
				
		// Deserialize our Json
		try{
			// Parse errors propagate, but the reader and file stream are closed first.
			obj = UnityEngine.JsonUtility.FromJson(data, objectType);
		} finally {
			// Close all streams
			reader.Close();
			saveFile.Close();
		}

		return obj;
	}
}
