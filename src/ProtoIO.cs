/*
 * Saves and loads objects as protocol buffer files under the persistent data path, reporting
 * success as a bool rather than throwing.
 */
using System.IO;
using UnityEngine;
using ProtoBuf;

public class ProtoIO {
	/// <summary>
	/// Load protocol buffer back into object
	/// </summary>
	public static bool LoadFromFile<T>(string filename, out T model) where T : class {
		string path = Application.persistentDataPath + "/" + filename;
		FileInfo file = new FileInfo(path);

		model = null;

		// A missing file returns false and leaves model null.
		if (file == null || !file.Exists)
			return false;
		try {
			ProtoSerializer serializer = new ProtoSerializer();
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read)) 
				model = serializer.Deserialize(stream, null, typeof (T)) as T;
			
			// Returns true even when the "as T" cast yields null because the stored object is not
			// a T.
			return true;
		} catch {}

		return false;
	}

	/// <summary>
	/// Save an object to a protocol buffer file
	/// </summary>
	public static bool SaveToFile<T>(string filename, T model) where T : new() {
		string path = Application.persistentDataPath + "/" + filename;
		ProtoSerializer serializer = new ProtoSerializer();
		
		// A null model is replaced by a default-constructed instance, so an empty object is still
		// written.
		model = model == null ? new T() : model;
		try {
			// FileMode.Create overwrites any existing file with the same name.
			FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
			using (stream)
				serializer.Serialize(stream, model);
		} catch {
			return false;
		}
		
		return true;
	}
}
