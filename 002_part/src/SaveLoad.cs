/*
 * Writes and reads a replay, made of a Vector3 array and a string array held in SaveLoad.data, as
 * a BinaryFormatter file. SaveData supplies its own serialized form under two named keys. The
 * binder used when reading accepts only Vector3 and SaveData for named types, and looks SaveData
 * up in the running assembly whatever assembly the file records.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

[System.Serializable]
public class SaveData : ISerializable
{
    public Vector3[] replayTransform;
    public string[] replayExtra;

    public SaveData()
    {
        // A fresh SaveData holds 50000 default entries in each array.
        replayTransform = new Vector3[50000];
        replayExtra = new string[50000];
    }

    public SaveData(SerializationInfo info, StreamingContext ctxt)
    {
        replayTransform = new Vector3[50000];
        replayExtra = new string[50000];
        replayTransform = (Vector3[])info.GetValue("replayTransform", typeof(Vector3[]));
        replayExtra = (string[])info.GetValue("replayExtra", typeof(string[]));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        // These key names must match the ones the deserializing constructor reads.
        info.AddValue("replayTransform", replayTransform);
        info.AddValue("replayExtra", replayExtra); 
    }
}

public class SaveLoad
{
	public static string levelName = string.Empty;
	// The replay that Save writes and Load reads into.
	public static SaveData data = new SaveData();
    /// <summary>
    /// This is computed once when the class initializes, so assigning levelName afterwards does not
    /// change the path.
    /// </summary>
    public static string currentFilePath = Application.dataPath + "/" + levelName + ".drk";
	
    public static void Save()
    {
        Save(currentFilePath);
    }
	
    public static void Save(string filePath)
    {
		// FileMode.Create replaces any existing file at the path.
		Stream stream = File.Open(filePath, FileMode.Create);
        BinaryFormatter bformatter = new BinaryFormatter(); 
        bformatter.Binder = new VersionDeserializationBinder();
        bformatter.Serialize(stream, data);
        stream.Close();
    }
	
    public static void Load()
    {
        Load(currentFilePath);
    }
	
    public static void Load(string filePath)
    {
		using (Stream stream = File.Open(filePath, FileMode.Open)) {
        BinaryFormatter bformatter = new BinaryFormatter();
        bformatter.Binder = new VersionDeserializationBinder();
        // data is replaced with the loaded object, and the log below needs at least one
        // replayTransform entry.
        data = (SaveData)bformatter.Deserialize(stream);
        stream.Close();	
		}
		Debug.Log("x2:" + data.replayTransform[0].x);
    }
}

public sealed class VersionDeserializationBinder : SerializationBinder 
{ 
    public override System.Type BindToType( string assemblyName, string typeName )
    { 
        // Empty names return null, which leaves the formatter to resolve the type itself. Any
        // other type name besides Vector3 or SaveData throws.
        if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ) 
        { 
            if ( typeName == typeof(Vector3).FullName )
                return typeof(Vector3);
            System.Type typeToDeserialize = null; 
            assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName; 
            // The following line of code returns the type. 
            typeToDeserialize = System.Type.GetType( string.Format( "{0}, {1}", typeName, assemblyName ) ); 
            if ( typeToDeserialize != typeof(SaveData) )
                throw new SerializationException( "Type not allowed in save file: " + typeName );
            return typeToDeserialize; 
        } 
        return null; 
    } 
} 
