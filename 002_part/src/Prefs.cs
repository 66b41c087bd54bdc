using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Stores any XmlSerializer-compatible object in PlayerPrefs as a UTF-8 XML string under the given
/// key.
/// </summary>
public class Prefs {
 static public void Save<T>(string name, T instance) {
  var serializer = new XmlSerializer(typeof(T));
  using (var stream = new MemoryStream())
  {
   serializer.Serialize(stream, instance);
   PlayerPrefs.SetString(name, System.Text.Encoding.UTF8.GetString(stream.ToArray()));
  }
 }

 /// <summary>
 /// A missing key returns default(T), which is null for classes.
 /// </summary>
 static public T Load<T>(string name) {
  if (!PlayerPrefs.HasKey(name))
   return default(T);

  var serializer = new XmlSerializer(typeof(T));
  using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(PlayerPrefs.GetString(name))))
   return (T)serializer.Deserialize(stream);
 }
}
