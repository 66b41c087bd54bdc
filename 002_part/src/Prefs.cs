using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Stores any XmlSerializer-compatible object in PlayerPrefs as an ASCII XML string under the given
/// key.
/// </summary>
public class Prefs {
 static public void Save<T>(string name, T instance) {
  var serializer = new XmlSerializer(typeof(T));
  using (var stream = new MemoryStream())
  {
   serializer.Serialize(stream, instance);
   PlayerPrefs.SetString(name, System.Text.Encoding.ASCII.GetString(stream.ToArray()));
  }
 }

 /// <summary>
 /// A missing key returns default(T), which is null for classes.
 /// </summary>
 static public T Load<T>(string name) {
  if (!PlayerPrefs.HasKey(name))
   return default(T);

  var serializer = new XmlSerializer(typeof(T));
  using (var stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(PlayerPrefs.GetString(name))))
   return (T)serializer.Deserialize(stream);
 }
}
